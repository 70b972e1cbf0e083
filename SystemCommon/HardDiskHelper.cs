using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SystemCommon
{
    /// <summary>
    /// 本机硬盘
    /// </summary>
    public static class HardDiskHelper
    {
        /// <summary>
        /// The ready fixed drives.
        /// </summary>
        public static List<DiskInfo> GetDiskInfo()
        {
            return DriveInfo.GetDrives()
                .Where(x => x.DriveType == DriveType.Fixed && x.IsReady)
                .Select(x => new DiskInfo { Name = x.Name, FreeSpace = x.AvailableFreeSpace / 1024 / 1024, TotalSize = x.TotalSize / 1024 / 1024 })
                .ToList();
        }
    }
}
