/*
 * Launches the Dolphin emulator for a game file, watches the session and ends it on request or
 * when the emulator exits. StartGame checks that the emulator executable and the game file exist,
 * kills any running copy, starts the emulator, then GamePadInit and HotKeyInit set up the two ways
 * out. The controller's state handler sets a shared static flag, and a 15 ms DispatcherTimer reads
 * that flag and checks the emulator process on each tick. The timer, the Alt+B hotkey and the
 * emulator exiting all lead to DisposeWii, which stops polling, kills the emulator and brings the
 * main window to the front.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using System.Windows.Threading;
using AndroidCommon.DuOS;
using SystemCommon;
using SystemInput;
using SystemUtility;

namespace WiiCommon
{
    public class WiiApi
    {
        /// <summary>
        /// Set by the controller handler and cleared by the timer tick. This lets the teardown run
        /// from the tick rather than inside the controller event.
        /// </summary>
        private static bool hideKeyPressed = false;
        private const string WII_PROCESSNAME = "Dolphin";
        private static DispatcherTimer timer;
        private static DuOSHotKey hotKeyB;

        private static XboxController selectedController;

        /// <summary>
        /// Fetches the controller at index 0 on first use and caches it, so later reads and
        /// unsubscribes use the same instance.
        /// </summary>
        private static XboxController SelectedController
        {
            get
            {
                if (selectedController == null) selectedController = XboxController.RetrieveController(0);
                return selectedController;
            }
        }

        public static bool HasInstallWii()
        {
            bool result = false;
            if (File.Exists(WiiClientPath.WiiMainProgram)) result = true;
            return result;
        }

        /// <summary>
        /// True when at least one process named Dolphin exists. If the lookup throws, the error is
        /// logged and the method reports false.
        /// </summary>
        public static bool WiiHasStart()
        {
            bool result = false;
            try
            {
                Process[] processes = Process.GetProcessesByName(WII_PROCESSNAME);
                if (processes.Length > 0) result = true;
            }
            catch (Exception ex)
            {
                result = false;
                LogHelper.Error(ex, "");
            }

            return result;
        }

        /// <summary>
        /// Each matching process is killed in its own try block, so one process that cannot be
        /// killed does not stop the others.
        /// </summary>
        public static bool ExitWii()
        {
            bool result = false;
            try
            {
                Process[] processes = Process.GetProcessesByName(WII_PROCESSNAME);
                foreach (Process process in processes)
                {
                    try
                    {
                        process.Kill();
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                LogHelper.Error(ex, "");
            }

            return result;
        }

        public static void StartGame(string gamePath)
        {
            if (!HasInstallWii() || !File.Exists(gamePath)) return;
            MouseAPI.SetCursorPos(0, 0);
            ProcessHelper.HideTaskBar(true);
            // Any running copy is killed first, so the wait in GamePadInit ends early only once
            // the new process named "Dolphin" is seen.
            if (WiiHasStart()) ExitWii();
            // The game path is wrapped in quotes so a path with spaces stays one argument. For
            // example, C:\Games\a b.iso becomes -e "C:\Games\a b.iso".
            DuOSUtility.StartProcess(WiiClientPath.WiiMainProgram, string.Format("-e \"{0}\"", gamePath), false);
            GamePadInit();
            HotKeyInit();
        }

        public static bool IsWiiGame(string path)
        {
            bool result = false;
            if (!string.IsNullOrEmpty(path))
            {
                string extPath = Path.GetExtension(path).ToLower();
                // The comparison ignores case, so ".ISO" or ".Wbfs" is counted as a game too.
                // A null or empty path gives false.
                if (extPath == ".elf" ||
                    extPath == ".dol" ||
                    extPath == ".gcm" ||
                    extPath == ".iso" ||
                    extPath == ".wbfs" ||
                    extPath == ".ciso" ||
                    extPath == ".gcz" ||
                    extPath == ".wad")
                {
                    result = true;
                }
            }

            return result;
        }

        private static void SetActiveWindow(IntPtr hwnd)
        {
            WindowsAPI.SetForegroundWindow(hwnd);
            WindowsAPI.SwitchToThisWindow(hwnd, true);
        }

        private static void GamePadInit()
        {
            SelectedController.StateChanged += _selectedController_StateChanged;
            SelectedController.BPressed += _selectedController_BPressed;
            // Blocks the calling thread, polling once a second for up to ten seconds, until a
            // process named "Dolphin" appears; if the emulator never starts or has already exited,
            // the timer's first tick finds no emulator and ends the session.
            for (var wait = 0; wait < 10; wait++)
            {
                if (WiiHasStart()) break;
                System.Threading.Thread.Sleep(1000);
            }

            timer = new DispatcherTimer();
            // At 15 ms, the button combination and the process check run about 66 times a second.
            timer.Interval = new TimeSpan(0, 0, 0, 0, 15);
            timer.Tick += _timer_Tick;
            timer.Start();
        }

        private static void GamePadDispose()
        {
            try
            {
                timer.Stop();
                timer = null;
                SelectedController.StateChanged -= _selectedController_StateChanged;
                SelectedController.BPressed -= _selectedController_BPressed;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
            }
        }

        private static void _timer_Tick(object sender, EventArgs e)
        {
            // The flag is cleared before the teardown, so one press of the combination is handled
            // once.
            if (hideKeyPressed)
            {
                hideKeyPressed = false;
                OnHotKeyBHandler(null);
            }

            if (!WiiHasStart())
            {
                DisposeWii();
            }
        }

        private static void _selectedController_StateChanged(object sender, XboxControllerStateChangedEventArgs e)
        {
            // Recomputed on every state change, so releasing either button before the next tick
            // clears the flag and no teardown happens.
            hideKeyPressed = selectedController.IsLeftShoulderPressed && selectedController.IsBPressed;
        }

        private static void _selectedController_BPressed(object sender, XboxControllerKeyStateChangedEventArgs e)
        {
        }

        private static void HotKeyInit()
        {
            try
            {
                // Unregistering the earlier hotkey first stops repeated game starts from stacking
                // Alt+B registrations.
                if (hotKeyB != null) hotKeyB.Unregister();
                // Alt+B ends the session the same way as the controller combination.
                hotKeyB = new DuOSHotKey(Key.B, KeyModifier.Alt, OnHotKeyBHandler, true);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
            }
        }

        private static void OnHotKeyBHandler(DuOSHotKey hotKey)
        {
            DisposeWii();
        }

        /// <summary>
        /// Polling and controller handlers are detached before the emulator is killed. Focus then
        /// goes back to the main window by its handle.
        /// </summary>
        private static void DisposeWii()
        {
            GamePadDispose();
            ExitWii();
            SetActiveWindow(AndroidCommon.SystemUtility.MainHWND);
        }
    }

    public class WiiClientPath
    {
        /// <summary>
        /// Computed once, when the class is first used, as
        /// AppDirectory\Plugins\Plugin_Dolphin\Dolphin. The executable lies directly inside that
        /// folder.
        /// </summary>
        public static string WiiBasePath =
            Path.Combine(CommonBaseHelper.AppDirectory, "Plugins", "Plugin_Dolphin", "Dolphin");

        public static string WiiMainProgram = Path.Combine(WiiBasePath, "Dolphin.exe");
    }
}
