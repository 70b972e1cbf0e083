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

        /// <summary>
        /// ShowWindow's command that shows a window in its current size and place.
        /// </summary>
        public const int SW_SHOW = 5;

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern IntPtr SetActiveWindow(IntPtr hWnd);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern void SwitchToThisWindow(IntPtr hWnd, bool fAltTab);

        /// <summary>
        /// Makes the program folder the working directory, so the files and programs the platform
        /// names relative to it (Resources\Logo.ico, TaskManager.exe) are found however it was started.
        /// </summary>
        public static void VerifyProcess()
        {
            Environment.CurrentDirectory = CommonBaseHelper.AppDirectory;
        }

        /// <summary>
        /// The first running process of that name (without .exe), or null.
        /// </summary>
        public static Process ProcessExists(string processName)
        {
            var processes = Process.GetProcessesByName(processName);
            return processes.Length > 0 ? processes[0] : null;
        }

        /// <summary>
        /// Starts exe (relative to workingDirectory) in workingDirectory; an empty workingDirectory is the program folder.
        /// </summary>
        public static void StartProcess(string exe, string workingDirectory)
        {
            if (string.IsNullOrEmpty(workingDirectory))
            {
                workingDirectory = CommonBaseHelper.AppDirectory;
            }
            try
            {
                Process.Start(new ProcessStartInfo(Path.Combine(workingDirectory, exe)) { WorkingDirectory = workingDirectory, UseShellExecute = true });
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, exe);
            }
        }

        /// <summary>
        /// Hides (true) or shows again (false) the Windows taskbar.
        /// </summary>
        public static void HideTaskBar(bool hide)
        {
            var taskBar = WindowsAPI.FindWindowW("Shell_TrayWnd", null);
            if (taskBar != IntPtr.Zero)
            {
                ShowWindow(taskBar, hide ? 0 : SW_SHOW);
            }
        }

        /// <summary>
        /// Starts this program again (the caller ends the running one).
        /// </summary>
        public static void RestartApp()
        {
            StartProcess(Process.GetCurrentProcess().MainModule.FileName, "");
        }
    
        /// <summary>
        /// 关闭DuOS (the Android emulator), which would hold the network and the graphics a game needs.
        /// </summary>
        public static void CloseDuOS()
        {
            foreach (var process in Process.GetProcesses())
            {
                if (process.ProcessName.StartsWith("DuOS", StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        process.Kill();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error(ex, process.ProcessName);
                    }
                }
            }
        }

        /// <summary>
        /// 检查补丁: runs the game's patch program (Update.exe in its folder) when it has one.
        /// </summary>
        public static bool CheckPatch(SystemCommon.SysModel.LocalGame game)
        {
            return StartPatch(Path.Combine(game.Path, "Update.exe"));
        }

        /// <summary>
        /// Brings the window of the running process of that name (without .exe) to the front.
        /// </summary>
        public static void ActiveProcess(string processName)
        {
            var process = string.IsNullOrEmpty(processName) ? null : ProcessExists(processName);
            if (process != null && process.MainWindowHandle != IntPtr.Zero)
            {
                ShowWindow(process.MainWindowHandle, SW_SHOW);
                SwitchToThisWindow(process.MainWindowHandle, true);
            }
        }

        /// <summary>
        /// Whether a process with this id is running.
        /// </summary>
        public static bool IsProcessExistsById(int processId)
        {
            try
            {
                return !Process.GetProcessById(processId).HasExited;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}
