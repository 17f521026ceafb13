/*
 * An empty class that holds no state and defines no behaviour.
 */
namespace MESClassLibrary.BLL.PunchAndWeld
{
    public class PunchAdressBLL
    {
    }
}
