/*
 * Holds the basic settings that BasicSettingHelper loads from its XML file. When the file is
 * missing or loads as null, only Drive gets a value.
 */
using System;

namespace SystemCommon.SysModel
{
    /// <summary>
    /// 基础设置
    /// </summary>
    [Serializable]
    public class BasicSetting
    {
        /// <summary>
        /// 游戏和视频的存储盘 (a DiskInfo.Name)
        /// </summary>
        public string Drive { get; set; }
        public string AudioDevice { get; set; }
        public bool IsHibernateEnable { get; set; }
        public bool IsLidModeEnable { get; set; }
        public bool IsScreenModeEnable { get; set; }
        public bool IsSleepEnable { get; set; }
        public bool IsUACHighLevel { get; set; }
    }
}
