using System;
using System.IO;
using System.Linq;
using SystemCore;

namespace SystemCommon.SysModel
{
    /// <summary>
    /// 当前基础设置: read on first use from the file the settings plug-in saves; without it the
    /// drive with the most free space is used.
    /// </summary>
    public static class BasicSettingHelper
    {
        public static string SettingPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"DreamWorld\Setting", "BasicSetting.xml");

        public static BasicSetting BasicSettings;

        static BasicSettingHelper()
        {
            if (File.Exists(SettingPath))
            {
                BasicSettings = XMLHelper<BasicSetting>.LoadFromFile(SettingPath);
            }
            if (BasicSettings == null)
            {
                var disk = HardDiskHelper.GetDiskInfo().OrderBy(x => x.FreeSpace).LastOrDefault();
                BasicSettings = new BasicSetting { Drive = disk == null ? "" : disk.Name };
            }
        }
    }
}
