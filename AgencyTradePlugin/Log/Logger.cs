/*
 * Appends timestamped lines to a text file beside the program, one file for each calendar day.
 */
using System;
using System.IO;

namespace MELNOTOR.Log
{
    public enum MsgType { Error, Warning, OtherMsg }

    public class Logger
    {
        /// <summary>
        /// 写一行带时间的日志到程序目录下的当日日志文件
        /// </summary>
        public static void wirte(MsgType msgType, string msg)
        {
            // The name comes from the date at the time of the call, so lines written after
            // midnight go to a new file.
            string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
            // AppendAllText creates the file if it is missing and opens and closes it on each
            // call; [{1}] writes the MsgType name, such as OtherMsg.
            File.AppendAllText(fileName, string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}{3}", DateTime.Now, msgType, msg, Environment.NewLine));
        }
    }
}
