using System;
using System.IO;
using SystemCommon;

namespace SystemUtility
{
    /// <summary>
    /// 运行记录: appends one line per event (time, type, name, detail, tab-separated) to
    /// Data\ActiveRecords.log beside the program. Recording never throws.
    /// </summary>
    public static class ActiveRecordsHelper
    {
        public enum PlatformActiveType
        {
            开始运行,
            退出运行,
            Upgrade
        }

        public static string RecordPath = Path.Combine(CommonBaseHelper.AppDirectory, "Data", "ActiveRecords.log");

        public static void RecordPlatformActiveInfo(PlatformActiveType type, string name, string detail)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(RecordPath));
                File.AppendAllText(RecordPath, string.Join("\t", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), type, name, detail) + Environment.NewLine);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, RecordPath);
            }
        }
    }
}
