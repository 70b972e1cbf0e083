/*
 * Reports whether Windows is 64-bit, even when this process runs as 32-bit.
 */
using System;

namespace SystemUtility
{
    /// <summary>
    /// 系统环境
    /// </summary>
    public static class EnvironmentHelper
    {
        public static bool Is64BitOperatingSystem
        {
            get { return Environment.Is64BitOperatingSystem; }
        }
    }
}
