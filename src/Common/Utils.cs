using System;
using System.Configuration;
using System.IO;
using System.Linq;

namespace Common
{
    public static class Utils
    {
        private static readonly char[] invalidFileNameChars = { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };

        /// <summary>
        /// The DataPath setting as a full path, relative to the program's folder; the folder is
        /// created when missing.
        /// </summary>
        public static string DataPath
        {
            get
            {
                string path = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                    ConfigurationManager.AppSettings["DataPath"] ?? ""));
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Milliseconds since 1970-01-01 UTC.
        /// </summary>
        public static string GetCurrentTimeStamp()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
        }

        /// <summary>
        /// The text without line breaks, control characters and characters a file name cannot
        /// hold, trimmed and cut to 50 characters, followed by ext.
        /// </summary>
        public static string FileName(string text, string ext)
        {
            string name = new string((text ?? "").Where(c => !char.IsControl(c) && !invalidFileNameChars.Contains(c)).ToArray()).Trim();
            if (name.Length > 50)
            {
                name = name.Substring(0, 50);
            }
            return name + ext;
        }
    }
}
