/*
 * Hands an error message to LogHelper's Err log, tagged with the method's name.
 */
using System.Reflection;
using Tools;

namespace MESClassLibrary.BLL.Log
{
    public class LogErrBLL
    {
        public static void AddInfo(string info, MethodBase method)
        {
            LogHelper.WriteErrLogBase(info, method.Name);
        }
    }
}
