/*
 * An empty class that holds no state and defines no behaviour.
 */
namespace MESClassLibrary.BLL.Mistake247
{
    public class Plan247BLL
    {
    }
}
