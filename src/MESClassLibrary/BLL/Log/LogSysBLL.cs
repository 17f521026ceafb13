/*
 * Hands a message to LogHelper's Sys log, tagged with the method's name.
 */
using System.Reflection;
using Tools;

namespace MESClassLibrary.BLL.Log
{
    public class LogSysBLL
    {
        public static void AddInfo(string info, MethodBase method)
        {
            LogHelper.WriteSysLogBase(info, method.Name);
        }
    }
}
