using System;
using System.IO;

namespace SystemCommon
{
    /// <summary>
    /// 日志: appends errors to Log\yyyy-MM-dd.log under the program folder. Writing a log never
    /// throws.
    /// </summary>
    public static class LogHelper
    {
        private static readonly object SyncRoot = new object();

        public static void Error(Exception ex, string message = "")
        {
            try
            {
                var folder = Path.Combine(CommonBaseHelper.AppDirectory, "Log");
                lock (SyncRoot)
                {
                    Directory.CreateDirectory(folder);
                    File.AppendAllText(Path.Combine(folder, DateTime.Now.ToString("yyyy-MM-dd") + ".log"),
                        DateTime.Now.ToString("HH:mm:ss ") + message + " " + ex + Environment.NewLine);
                }
            }
            catch
            { }
        }

        public static void Error(string message)
        {
            Error(null, message);
        }
    }
}
