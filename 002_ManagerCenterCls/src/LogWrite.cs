/*
 * Appends timestamped lines to two text files in the program's base directory, but only while the
 * static enableflag is true.
 */
using System;
using System.IO;

namespace ManagerCenter.IO
{
    /// <summary>
    /// 日志，写在程序所在目录
    /// </summary>
    public class LogWrite
    {
        /// <summary>
        /// 为true时才写日志
        /// </summary>
        public static bool enableflag = false;

        /// <summary>
        /// Lets only one append run at a time within this process, so lines from concurrent calls
        /// are written whole.
        /// </summary>
        private static readonly object LogLock = new object();

        /// <summary>
        /// 异常日志
        /// </summary>
        public static void Add_log_unusual(string str)
        {
            Add_log("log_unusual.txt", str);
        }

        /// <summary>
        /// 升级日志
        /// </summary>
        public static void Add_log_upgrade(string str)
        {
            Add_log("log_upgrade.txt", str);
        }

        private static void Add_log(string filename, string str)
        {
            if (!enableflag) return;
            lock (LogLock)
            {
                // Each line starts with the local time to the millisecond and a space.
                // AppendAllText creates the file if it is missing.
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, filename),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ") + str + Environment.NewLine);
            }
        }
    }
}
