using System;
using System.IO;

namespace Infrastucture
{
    public static class Logger
    {
        private static readonly object fileLock = new object();

        /// <summary>
        /// Appends the time, the message and the exception to Log/error.log under the data folder.
        /// </summary>
        public static void LogException(string message, Exception e)
        {
            string folder = Path.Combine(Common.Utils.DataPath, "Log");
            Directory.CreateDirectory(folder);
            lock (fileLock)
            {
                File.AppendAllText(Path.Combine(folder, "error.log"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine + e + Environment.NewLine);
            }
        }
    }
}
