using System;
using System.Diagnostics;
using System.IO;
using SystemCommon;

namespace SystemUtility
{
    /// <summary>
    /// 进程辅助.
    /// </summary>
    public static partial class ProcessHelper
    {
        /// <summary>
        /// 下载引擎的辅助进程名.
        /// </summary>
        public const string MiniTPName = "MiniThunderPlatform";

        /// <summary>
        /// 结束下载引擎的辅助进程, so that the engine can be initialized again.
        /// </summary>
        public static void DisposeMiniTP()
        {
            foreach (var process in Process.GetProcessesByName(MiniTPName))
            {
                try
                {
                    process.Kill();
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex, MiniTPName);
                }
            }
        }

        /// <summary>
        /// 运行游戏补丁程序 (Update.exe in the game folder) when it is there; returns whether it
        /// was started.
        /// </summary>
        public static bool StartPatch(string exePath)
        {
            if (!File.Exists(exePath))
            {
                return false;
            }
            try
            {
                Process.Start(new ProcessStartInfo(exePath) { WorkingDirectory = Path.GetDirectoryName(exePath), UseShellExecute = true });
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, exePath);
                return false;
            }
        }
    }
}
