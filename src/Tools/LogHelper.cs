/*
 * Every public method puts the method name before the text and hands it to Write, which appends
 * one timestamped line to the day's file and creates the folder when needed.
 */
using System;
using System.IO;

namespace Tools
{
    /// <summary>
    /// Plain text logs in the Log folder beside the program: Err yyyyMMdd.txt for errors, Sys
    /// yyyyMMdd.txt for the rest.
    /// </summary>
    public static class LogHelper
    {
        /// <summary>
        /// Shared by every write, so threads of this process never interleave their appends; other
        /// processes are not covered.
        /// </summary>
        private static readonly object locker = new object();

        public static void WriteErrLogBase(string text, string methodName)
        {
            Write("Err", methodName + ": " + text);
        }

        public static void WriteSysLogBase(string text, string methodName)
        {
            Write("Sys", methodName + ": " + text);
        }

        public static void WriteLog(string text, string methodName)
        {
            Write("Sys", methodName + ": " + text);
        }

        public static void WriteLogManager(Exception ex, string methodName)
        {
            // Concatenating ex uses its ToString, so the entry holds the type, message and stack
            // trace, spread across several lines.
            Write("Err", methodName + ": " + ex);
        }

        private static void Write(string kind, string text)
        {
            lock (locker)
            {
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                Directory.CreateDirectory(dir);
                File.AppendAllText(Path.Combine(dir, kind + DateTime.Now.ToString("yyyyMMdd") + ".txt"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + text + Environment.NewLine);
            }
        }
    }
}
