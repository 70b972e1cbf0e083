/*
 * Drives a BlueStacks emulator from a WPF client. It checks the install and version files,
 * installs, runs and uninstalls apps through BlueStacks command-line tools, and shuts emulator
 * processes down. StartApp is the main entry: it stores the package and activity in static fields,
 * starts or reuses the emulator, and waits for its window. It then wires a controller, Alt+A/Alt+B
 * hotkeys and a 15 ms timer on the UI thread. These inputs reach quickStartApp or
 * quickExitBlueStacks, and the exit path removes that wiring again. All state is static, so one
 * session is held at a time, and several calls block on sleeps.
 */
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using AndroidCommon.Model;
using SystemCommon;
using SystemCommon.HttpRequest;
using SystemCommon.SysControl;
using SystemInput;
using SystemUtility;
using System;
using System.Runtime.CompilerServices;
using System.Windows;

namespace AndroidCommon
{
    /// <summary>
    /// BlueStacks API集合
    /// </summary>
    public class BlueStacksAPI
    {
        #region 字段

        /// <summary>
        /// Set only by StartApp once a window titled "BlueStacks" appears; quickStartApp and
        /// quickExitBlueStacks pass it to ShowWindow, so until then it stays IntPtr.Zero or keeps
        /// the handle from an earlier start.
        /// </summary>
        private static IntPtr _blueStacksHwnd = IntPtr.Zero; //BlueStacks主界面句柄
        /// <summary>
        /// Written by StartApp and read later by quickStartApp and quickExitBlueStacks, which run
        /// from hotkeys, the controller or the timer and take no parameters of their own.
        /// </summary>
        private static string _currentPackageName; //当前运行包名
        private static string _currentActivityName; //当前运行程序
        private static XboxController _selectedController; //游戏杆

        /// <summary>
        /// Set by _selectedController_StateChanged and consumed by _timer_Tick, which clears the
        /// flag before acting on it.
        /// </summary>
        private static bool _startKeyPressed = false; //启动APP按键是否被按下
        private static bool _hideKeyPressed = false; //退出模拟器按键是否被按下
        /// <summary>
        /// Non-null after the first StartApp, which uses that to decide whether to tear down the
        /// previous controller and hotkey wiring; it is never set back to null.
        /// </summary>
        private static DispatcherTimer _timer; //定时器关闭模拟器

        /// <summary>
        /// Alt+A and Alt+B hotkeys, created anew by each hotKeyInit and unregistered by
        /// hotKeyDispose.
        /// </summary>
        private static HotKey _hotkey_A; //热键A
        private static HotKey _hotkey_B; //热键B

        #endregion

        #region 属性

        /// <summary>
        /// 获取第一个有效的游戏杆
        /// </summary>
        private static XboxController SelectedController
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Fetches controller slot 0 on first use and reuses that instance afterwards;
                // gamePadDispose reads the field directly, so it relies on gamePadInit having gone
                // through this getter first.
                if (_selectedController == null)
                {
                    _selectedController = XboxController.RetrieveController(0);
                }
                return _selectedController;
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 关闭高清版所有进程
        /// </summary>
        /// <param name="forceExit">是否强制关闭</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CloseAllHDProcess(bool forceExit = false)
        {
            // Asks BlueStacks to quit through HD-Quit.exe when that tool exists; when it is
            // missing, or when forceExit is set, processes whose names start with "HD-" are killed
            // as well. Errors are logged and not passed to the caller.
            try
            {
                string bsquitPath = ClientPath.BluestacksRootPath + @"HD-Quit.exe";
                bool isFileExisted = System.IO.File.Exists(bsquitPath);

                if (isFileExisted)
                {
                    ProcessUtility.StartProcess(bsquitPath, null, true, System.Diagnostics.ProcessWindowStyle.Normal);
                }

                // Example: tool present and forceExit false runs only the tool; tool present and
                // forceExit true runs the tool and then kills whatever HD- processes remain.
                if (!isFileExisted || forceExit)
                {
                    var processes = System.Diagnostics.Process.GetProcesses();
                    for (var i = 0; i < processes.Length; i++)
                    {
                        // Kills every process whose name begins with "HD-". A process that has
                        // exited or refuses the kill is logged and the rest are still killed.
                        if (processes[i].ProcessName.StartsWith("HD-"))
                        {
                            try
                            {
                                processes[i].Kill();
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Error(ex);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        /// <summary>
        /// 关闭BlueStacks界面
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool closeHDFrontend()
        {
            // Kills the first process whose name starts with "HD-Frontend" and returns true;
            // returns false when none matches, or when listing or killing throws, logging the
            // error in that case.
            bool flag;
            try
            {
                var processes = System.Diagnostics.Process.GetProcesses();
                foreach (var p in processes)
                {
                    if (p.ProcessName.StartsWith("HD-Frontend"))
                    {
                        p.Kill();
                        flag = true;
                        return flag;
                    }
                }

                flag = false;
            }
            catch (Exception ex)
            {
                flag = false;
                LogHelper.Error(ex);
            }
            return flag;
        }

        /// <summary>
        /// 关闭BlueStacks服务
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool quitBlueStacks()
        {
            try
            {
                // True means StartProcess returned without throwing; false means it threw and the
                // error was logged.
                ProcessUtility.StartProcess(ClientPath.BluestacksQuitPath, null, false, System.Diagnostics.ProcessWindowStyle.Normal);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// 检查模拟器是否安装
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HasInstallEmulator()
        {
            // Counts as installed only when the root folder and the version file both exist and
            // the root folder holds at least two files; any I/O error is logged and reported as
            // not installed.
            bool flag = false;
            try
            {
                //判断文件夹是否存在
                if (System.IO.Directory.Exists(ClientPath.BluestacksRootPath) && System.IO.File.Exists(ClientPath.BluestacksVersionPath) && System.IO.Directory.GetFiles(ClientPath.BluestacksRootPath).Length > 1)
                {
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                flag = false;
                LogHelper.Error(ex);
            }
            return flag;
        }

        /// <summary>
        /// 检查更新
        /// </summary>
        /// <param name="packageVer"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckUpdate(string packageVer)
        {
            // Starts out as needing an update, so a missing version file or a read error both
            // yield true.
            bool needUpdate = true;
            try
            {
                if (System.IO.File.Exists(ClientPath.BluestacksVersionPath))
                {
                    // The file content is trimmed of surrounding whitespace and newlines, but
                    // packageVer is compared as given with ordinal, case-sensitive equality, so a
                    // packageVer with a trailing space always reports an update.
                    var clientVer = System.IO.File.ReadAllText(ClientPath.BluestacksVersionPath).Trim();
                    if (packageVer == clientVer)
                    {
                        needUpdate = false;
                    }
                }
            }
            catch (Exception ex)
            {
                needUpdate = true;
                LogHelper.Error(ex);
            }
            return needUpdate;
        }

        /// <summary>
        /// 安装应用
        /// </summary>
        /// <param name="apkPath">安装包地址</param>
        /// <param name="packageName">包名</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool InstallApp(string apkPath, string packageName)
        {
            // Both checks throw instead of returning false, and they run before any process is
            // started, so callers must catch.
            if (!System.IO.File.Exists(ClientPath.BluestacksApkHandlerPath))
            {
                throw new Exception("Can't Find Blue Stacks!");
            }

            if (!System.IO.File.Exists(apkPath))
            {
                throw new Exception("Can't Find APK File!");
            }

            //启动模拟器后台进程
            startHideEmulator();

            //激活窗口
            setActiveWindow(SystemUtility.MainHWND);

            //安装APK
            ProcessUtility.StartProcess(ClientPath.BluestacksApkHandlerPath, @" -apk " + "\"" + apkPath + "\"" + @" -fast", true, System.Diagnostics.ProcessWindowStyle.Normal);

            //激活窗口
            setActiveWindow(SystemUtility.MainHWND);

            // The result comes from AppIsInstalled polling the app list, so this can block for
            // about 10 more seconds after the installer has been started.
            return AppIsInstalled(packageName);
        }

        /// <summary>
        /// 启动模拟器
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void startHideEmulator()
        {
            //检查BlueStacks是否在运行，如果没有，则启动HD-Frontend
            var hdFrontEnd = ProcessHelper.ProcessExists("HD-Frontend");
            // ProcessExists returns null when no such process is found; the fixed 5-second sleep
            // gives the frontend time to start before the agent check, and a newly started agent
            // gets 1 second.
            if (hdFrontEnd == null)
            {
                ProcessUtility.StartProcess(ClientPath.BluestacksFrontendPath, @"-h -language zh-cn", false, System.Diagnostics.ProcessWindowStyle.Normal);
                Thread.Sleep(5000);
            }

            //检查BlueStacks代理是否在运行，如果没有把运行，则启动HD-Agent
            var hdAgent = ProcessHelper.ProcessExists(@"HD-Agent");
            if (hdAgent == null)
            {
                ProcessUtility.StartProcess(ClientPath.BluestacksAgentPath, null, false, System.Diagnostics.ProcessWindowStyle.Normal);
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// 检查APP是否安装
        /// </summary>
        /// <param name="packageName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AppIsInstalled(string packageName)
        {
            // Re-reads the app list JSON up to 20 times, sleeping 500 ms before each read, so a
            // package that never appears costs about 10 seconds; a match ends the loop at the
            // start of the next pass.
            bool flag = false;
            try
            {
                var appList = new System.Collections.Generic.List<ApkSimpleInfo>();
                // Without the app list file the answer is false at once. Any exception, such as a
                // malformed or partly written file, also ends in false, because the empty catch
                // returns flag unchanged.
                if (System.IO.File.Exists(ClientPath.BluestacksApplistPath))
                {
                    for (int i = 0; i < 20; i++)
                    {
                        if (flag)
                        {
                            break;
                        }
                        Thread.Sleep(500);
                        appList = JsonHelper.DeserializeJson<System.Collections.Generic.List<ApkSimpleInfo>>(System.IO.File.ReadAllText(ClientPath.BluestacksApplistPath));
                        // Package names must match an entry's package field exactly, case
                        // included.
                        flag = appList.FirstOrDefault(a => a.package == packageName) != null;
                    }
                }
            }
            catch
            {
            }
            return flag;
        }

        /// <summary>
        /// 启动应用
        /// </summary>
        /// <param name="packageName">包名</param>
        /// <param name="activityName">activity名</param>
        /// <param name="bgUrl">客户端背景图片</param>
        /// <param name="firstStart">是否第一次启动客户端</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StartApp(string packageName, string activityName, string bgUrl, bool firstStart = false)
        {
            // Stored first so the hotkey, controller and timer paths set up below can later
            // restart this same app.
            _currentPackageName = packageName;
            _currentActivityName = activityName;

            //如果BlueStacks在运行，则运行应用并激活界面
            var hdFrontEnd = ProcessHelper.ProcessExists(@"HD-Frontend");
            // With the frontend already running, the app is relaunched on the UI thread through
            // quickStartApp and the window search below is skipped, so _blueStacksHwnd keeps the
            // handle from the earlier start.
            if (hdFrontEnd != null)
            {
                //如果运行，则显示BlueStacks
                Action action = new Action(() =>
                {
                    quickStartApp();
                });
                uiThreadExecuteAction(action);
            }
            else
            {
                //如果没有运行BlueStacks，则启动HD-Frontend
                closeHDFrontend();

                // On a first start only the frontend is launched and no app is run; otherwise the
                // run-app tool is started with the package and activity.
                if (firstStart)
                {
                    startHDFrontend();
                }
                else
                {
                    runApp(packageName, activityName);
                }

                // Polls for a top-level window titled "BlueStacks" every 300 ms; after 100 failed
                // sleeps, about 30 seconds, the next failed lookup shows the download alert on the
                // UI thread and gives up, leaving the handle unchanged and the socket server not
                // started.
                int times = 0;
                while (true)
                {
                    var mainWindowHandle = WindowsAPI.FindWindow(null, "BlueStacks");
                    if (mainWindowHandle != 0)
                    {
                        _blueStacksHwnd = new IntPtr(mainWindowHandle);
                        SocketHelper.StartServer();
                        break;
                    }
                    else if (times >= 100)
                    {
                        Action action = new Action(() =>
                        {
                            DialogHelper.Alert("下载最新模拟器!", null);
                        });
                        uiThreadExecuteAction(action);
                        break;
                    }
                    else
                    {
                        times++;
                        Thread.Sleep(300);
                    }
                }
            }

            // Every call subscribes the controller handlers, registers both hotkeys and creates a
            // new timer. This includes the branch where the emulator was already running, so
            // what an earlier start set up is removed first, as quickExitBlueStacks removes it.
            Action action2 = new Action(() =>
            {
                if (_timer != null)
                {
                    gamePadDispose();
                    hotKeyDispose();
                }
                gamePadInit();
                hotKeyInit();
                gamePadTimerInit();
            });
            uiThreadExecuteAction(action2);

            // hideBsSystray returns without waiting for its request, and UpdateClientBg runs even
            // when the window was never found.
            hideBsSystray();
            SocketHelper.UpdateClientBg(bgUrl);
        }

        /// <summary>
        /// 卸载应用
        /// </summary>
        /// <param name="appName">应用名</param>
        /// <param name="packageName">应用包名</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UninstallApp(string appName, string packageName)
        {
            // Throws when the run-app tool is missing; when the package is not in the app list
            // nothing is uninstalled, but only after AppIsInstalled has polled for about 10
            // seconds.
            if (!System.IO.File.Exists(ClientPath.BluestacksRunAppPath))
            {
                throw new Exception("Can't Find Blue Stacks!");
            }

            if (AppIsInstalled(packageName))
            {
                // Double quotes are stripped from appName and the result is wrapped in quotes, so
                // a null name becomes "" and My "Game" becomes "My Game"; packageName is passed
                // unquoted.
                ProcessUtility.StartProcess(ClientPath.BluestacksRunAppPath, string.Format(@" -App {0} -PackageName {1} -uninstall", "\"" + (appName ?? string.Empty).Replace("\"", string.Empty) + "\"", packageName), true, System.Diagnostics.ProcessWindowStyle.Normal);
            }
        }

        /// <summary>
        /// 获取apk安装信息
        /// </summary>
        /// <param name="apkPath"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ApkInfo GetApkInfo(string apkPath)
        {
            // Returns null instead of throwing when ApkUtility.GetApkInfo fails, after logging the
            // error.
            ApkInfo apkInfo = null;
            try
            {
                apkInfo = ApkUtility.GetApkInfo(apkPath);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
            return apkInfo;
        }

        /// <summary>
        /// 设置窗口为激活状态
        /// </summary>
        /// <param name="hwnd">句柄</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void setActiveWindow(System.IntPtr hwnd)
        {
            // Calls SetForegroundWindow and then SwitchToThisWindow on the same handle; InstallApp
            // and quickExitBlueStacks use it to bring the main client window back in front.
            WindowsAPI.SetForegroundWindow(hwnd);
            WindowsAPI.SwitchToThisWindow(hwnd, true);
        }

        /// <summary>
        /// 立即运行应用
        /// </summary>
        /// <param name="packageName">包名</param>
        /// <param name="activityName">activity名</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void runApp(string packageName, string activityName)
        {
            // Throws if the run-app tool is missing, but does nothing when either name is null,
            // empty or whitespace; the -App value is fixed and does not come from the caller.
            if (!System.IO.File.Exists(ClientPath.BluestacksRunAppPath))
            {
                throw new Exception("Can't Find Blue Stacks!");
            }

            if (!String.IsNullOrWhiteSpace(packageName) && !String.IsNullOrWhiteSpace(activityName))
            {
                ProcessUtility.StartProcess(ClientPath.BluestacksRunAppPath, string.Format(@" -App {0} -PackageName {1} -ActivityName {2} -startapp", "Fack", packageName, activityName), false, System.Diagnostics.ProcessWindowStyle.Normal);
            }
        }

        #region 游戏杆

        /// <summary>
        /// 连接游戏杆
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void gamePadInit()
        {
            // Each call adds another subscription, so a second call without gamePadDispose would
            // run every handler twice per event; StartApp therefore disposes before initialising
            // again.
            SelectedController.APressed += _selectedController_APressed;
            SelectedController.BPressed += _selectedController_BPressed;
            SelectedController.XPressed += _selectedController_XPressed;
            SelectedController.YPressed += _selectedController_YPressed;
            SelectedController.StateChanged += _selectedController_StateChanged;
            SelectedController.LBPressed += _selectedController_LBPressed;
            SelectedController.RBPressed += _selectedController_RBPressed;
        }

        /// <summary>
        /// 游戏杆按下A键触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void _selectedController_APressed(object sender, XboxControllerKeyStateChangedEventArgs e)
        {
            //按下回车
            KeyboardAPI.KeyClick(0x0D);
        }

        /// <summary>
        /// 游戏杆按下B键触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void _selectedController_BPressed(object sender, XboxControllerKeyStateChangedEventArgs e)
        {
            //按下ESC
            KeyboardAPI.KeyClick(0x1B);
        }

        /// <summary>
        /// 游戏杆按下Y键触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void _selectedController_YPressed(object sender, XboxControllerKeyStateChangedEventArgs e)
        {
            //按下应用程序键
            KeyboardAPI.KeyClick(0x5D);
        }

        /// <summary>
        /// 游戏杆按下X键触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void _selectedController_XPressed(object sender, XboxControllerKeyStateChangedEventArgs e)
        {
        }

        /// <summary>
        /// 游戏杆按下LB键触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void _selectedController_LBPressed(object sender, XboxControllerKeyStateChangedEventArgs e)
        {

        }

        /// <summary>
        /// 游戏杆按下RB键触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void _selectedController_RBPressed(object sender, XboxControllerKeyStateChangedEventArgs e)
        {

        }

        /// <summary>
        /// 游戏杆状态改变触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void _selectedController_StateChanged(object sender, XboxControllerStateChangedEventArgs e)
        {
            // Recomputed on every controller state change: left shoulder with A asks for a start,
            // left shoulder with B asks for a hide. A later change that releases either button
            // before the next timer tick sets the flag back to false, so the combination must
            // still be held when the timer ticks.
            _startKeyPressed = _selectedController.IsLeftShoulderPressed && _selectedController.IsAPressed;
            _hideKeyPressed = _selectedController.IsLeftShoulderPressed && _selectedController.IsBPressed;
        }

        /// <summary>
        /// 游戏杆断开连接
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void gamePadDispose()
        {
            try
            {
                // The timer is stopped before the handlers are removed; any exception in this
                // block is swallowed without logging.
                _timer.Stop();
                _selectedController.APressed -= _selectedController_APressed;
                _selectedController.BPressed -= _selectedController_BPressed;
                _selectedController.XPressed -= _selectedController_XPressed;
                _selectedController.YPressed -= _selectedController_YPressed;
                _selectedController.StateChanged -= _selectedController_StateChanged;
                _selectedController.LBPressed -= _selectedController_LBPressed;
                _selectedController.RBPressed -= _selectedController_RBPressed;
            }
            catch (Exception)
            {

            }
        }

        #endregion

        #region 热键

        /// <summary>
        /// 热键初始化
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void hotKeyInit()
        {
            // Both hotkeys are bound to the application's main window, so this has to run on the
            // UI thread, as StartApp arranges; if the second registration fails, the first stays
            // registered and the error is only logged.
            try
            {
                #region A键

                _hotkey_A = null;
                _hotkey_A = new HotKey(System.Windows.Application.Current.MainWindow, HotKey.KeyFlags.Alt, HotKey.Keys.A);
                _hotkey_A.OnHotKey += new HotKey.OnHotkeyEventHandeler(A_OnHotKey);

                #endregion


                #region B键

                _hotkey_B = null;
                _hotkey_B = new HotKey(System.Windows.Application.Current.MainWindow, HotKey.KeyFlags.Alt, HotKey.Keys.B);
                _hotkey_B.OnHotKey += new HotKey.OnHotkeyEventHandeler(B_OnHotKey);

                #endregion
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        /// <summary>
        /// A热键触发事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void A_OnHotKey()
        {
            // Alt+A restarts the app whose names StartApp stored.
            quickStartApp();
        }

        /// <summary>
        /// B热键触发事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void B_OnHotKey()
        {
            // Alt+B runs the same exit path as the controller's left shoulder plus B.
            quickExitBlueStacks();
        }

        /// <summary>
        /// 注销热键
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void hotKeyDispose()
        {
            try
            {
                // Errors while unregistering are logged, not thrown.
                _hotkey_A.UnRegHotKey();
                _hotkey_B.UnRegHotKey();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        #endregion

        /// <summary>
        /// 快速启动应用
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void quickStartApp()
        {
            //如果运行，则显示BlueStacks
            hideBsSystray();

            // The running client process for the current package is killed before the window is
            // shown and the app started again, so this restarts the app rather than resuming it.
            SocketHelper.KillClientProcess(_currentPackageName);
            WindowsAPI.ShowWindow(_blueStacksHwnd, 9);
            runApp(_currentPackageName, _currentActivityName);
        }

        /// <summary>
        /// 快速退出模拟器
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void quickExitBlueStacks()
        {
            // Removes the controller handlers, stops the timer and unregisters both hotkeys, so no
            // hotkey or controller combination acts again until StartApp runs; the main client
            // window is brought forward before the emulator window is hidden.
            SocketHelper.KillClientProcess(_currentPackageName);
            gamePadDispose();
            hotKeyDispose();
            setActiveWindow(SystemUtility.MainHWND);
            WindowsAPI.ShowWindow(_blueStacksHwnd, 0);
        }

        /// <summary>
        /// 游戏杆定时器初始化
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void gamePadTimerInit()
        {
            // At 15 ms the timer ticks about 66 times a second on the dispatcher of the creating
            // thread, which is the UI thread when StartApp calls this.
            _timer = new DispatcherTimer();
            _timer.Interval = new TimeSpan(0, 0, 0, 0, 15);
            _timer.Tick += _timer_Tick;
            _timer.Start();
        }

        /// <summary>
        /// 游戏杆定时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void _timer_Tick(object sender, EventArgs e)
        {
            // Start is handled before hide; if both flags are set in the same tick, the app is
            // restarted and then hidden at once.
            if (_startKeyPressed)
            {
                _startKeyPressed = false;
                quickStartApp();
            }

            if (_hideKeyPressed)
            {
                _hideKeyPressed = false;
                quickExitBlueStacks();
            }

            //检查BlueStacks是否在运行，如果没有，则停止服务并退出
            var hdFrontEnd = ProcessHelper.ProcessExists("HD-Frontend");
            // The frontend is checked on every tick; once it is gone, the socket server is stopped
            // and the exit path runs, which stops this timer, so this branch acts once.
            if (hdFrontEnd == null)
            {
                SocketHelper.StopServer();
                quickExitBlueStacks();
            }
        }

        /// <summary>
        /// 隐藏bs托盘
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void hideBsSystray()
        {
            // The request runs on a thread-pool task that the caller does not wait for, so
            // StartApp and quickStartApp go on before the tray setting takes effect, and an
            // exception inside the task does not reach them.
            var taskFactory = System.Threading.Tasks.Task.Factory;
            taskFactory.StartNew(() =>
            {
                HttpHelper.GetResponse(@"iveyelhnikmejpmppcfaolpgljgpemco", @"POST", @"hd.systray.set", @"param=0", @"HVR");
            });
        }

        /// <summary>
        /// 在UI线程执行
        /// </summary>
        /// <param name="ac">事件</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void uiThreadExecuteAction(Action ac)
        {
            // Dispatcher.Invoke is synchronous: the caller blocks until the action has finished on
            // the UI thread, and an exception thrown by the action is rethrown to the caller.
            System.Windows.Application.Current.Dispatcher.Invoke(ac);
        }

        /// <summary>
        /// 启动BS前端
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void startHDFrontend()
        {
            // Unlike startHideEmulator, this passes no -h flag and does not sleep; StartApp's
            // window polling does the waiting.
            ProcessUtility.StartProcess(ClientPath.BluestacksFrontendPath, @"Fack", false, System.Diagnostics.ProcessWindowStyle.Normal);
        }

        #endregion
    }
}
