/*
 * Drives a DuOS Android emulator from the host app: it detects the install, launches the emulator
 * or an app inside it, installs APKs and ends the emulator's processes. While an app runs, input
 * comes from controller 0, whose button and stick events become posted key messages, and from two
 * global Alt hotkeys. A 15 ms timer acts on button-combo flags, steps the output volume with the
 * triggers and tears everything down once the main emulator process is gone. All state is static
 * and shared: the cached window handle, audio device, controller, timer, hotkeys, and the package
 * and activity last launched, which the restart hotkey reuses. DuOSHttpServer reports when the
 * emulator client is online, and both install and launch wait on it.
 */
#pragma warning disable 1591
namespace AndroidCommon.DuOS
{
    using Microsoft.Win32;
    using SystemCommon;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;

    #region DuOSApi

    public class DuOSApi
    {
        /// <summary>
        /// Cached emulator window handle, read only through DuOSMainWindowHandle so that a stale
        /// handle is looked up again.
        /// </summary>
        private static IntPtr duOSMainWindowHandle;
        /// <summary>
        /// Set by the controller state handler and consumed by the timer tick. They hold the state
        /// of the last controller event, not a latched press: if the combo is released before the
        /// next tick, the request is lost.
        /// </summary>
        private static bool startKeyPressed = false;
        private static bool hideKeyPressed = false;
        private static System.Windows.Threading.DispatcherTimer timer;
        /// <summary>
        /// Kept so HotKeyInit can unregister the previous registrations before creating new ones.
        /// </summary>
        private static DuOSHotKey hotKeyA = null;
        private static DuOSHotKey hotKeyB = null;

        private static SystemInput.XboxController selectedController;
        private static SystemInput.XboxController SelectedController
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Created on first use and kept for the life of the process. Every handler
                // subscription and removal goes through this one instance.
                if (selectedController == null)
                {
                    selectedController = SystemInput.XboxController.RetrieveController(0);
                }
                return selectedController;
            }
        }

        private static IntPtr DuOSMainWindowHandle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The handle is searched for again when nothing is cached yet or when the cached
                // window no longer exists, for example after the emulator restarts. It can still
                // be zero if no window with that class and title is open.
                if (duOSMainWindowHandle == IntPtr.Zero)
                {
                    duOSMainWindowHandle = WindowsAPI.FindWindowW("DuOS_SurfaceViewWindow", "PVR_Window");
                }
                else if (!WindowsAPI.IsWindow(duOSMainWindowHandle))
                {
                    duOSMainWindowHandle = WindowsAPI.FindWindowW("DuOS_SurfaceViewWindow", "PVR_Window");
                }
                return duOSMainWindowHandle;
            }
        }

        private static string currentPackageName;
        private static string currentActivityName;

        private static CoreAudioApi.MMDevice audioDevice;
        private static float lastVolume;
        private static CoreAudioApi.MMDevice AudioDevice
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The device is created lazily and only when at least one active render endpoint
                // exists. Otherwise the property returns null and the next access tries again.
                if (audioDevice == null)
                {
                    var enumerator = new CoreAudioApi.MMDeviceEnumerator();
                    if (enumerator.EnumerateAudioEndPoints(CoreAudioApi.EDataFlow.eRender, CoreAudioApi.EDeviceState.Active).Count > 0)
                    {
                        audioDevice = enumerator.GetDefaultAudioEndpoint(CoreAudioApi.EDataFlow.eRender, CoreAudioApi.ERole.eConsole);//獲取系統外放聲道
                        // Seeds lastVolume so the first notification compares against the real
                        // level.
                        lastVolume = audioDevice.AudioEndpointVolume.MasterVolumeLevelScalar;
                        // Removing before adding keeps exactly one subscription on this device
                        // object.
                        audioDevice.AudioEndpointVolume.OnVolumeNotification -= OnVolumeChanged;
                        audioDevice.AudioEndpointVolume.OnVolumeNotification += OnVolumeChanged; //外放調整時觸發
                    }
                }
                return audioDevice;
            }
        }

        #region 全局方法
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnVolumeChanged(CoreAudioApi.AudioVolumeNotificationData data)
        {
            // A new level above zero clears mute, so raising the level with the trigger also makes
            // it audible; a mute change alone keeps the level and stays.
            var levelChanged = data.MasterVolume != lastVolume;
            lastVolume = data.MasterVolume;
            if (data.MasterVolume > 0 && levelChanged)
            {
                AudioDevice.AudioEndpointVolume.Mute = false;
            }
        }

        /// <summary>
        /// 是否安装DuOS模拟器
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HasInstallDuOS()
        {
            var hasInstall = false;
            // Both the main program and the installer executable must exist. A partial install
            // reports false.
            if (File.Exists(DuOSClientPath.DuOS_MainProgram_Path) && File.Exists(DuOSClientPath.DuOS_InstallAppProgram_Path))
            {
                hasInstall = true;
            }

            return hasInstall;
        }

        /// <summary>
        /// 获取DuOS安装目录
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDuOSInstallDir()
        {
            var installDir = "";
            try
            {
                // Opens the 64-bit registry view and names the WOW6432Node path explicitly, so the
                // same 32-bit key is read whatever the bitness of the host process.
                using (var localMachineRegistryKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    using (var regKey = localMachineRegistryKey.OpenSubKey(@"SOFTWARE\WOW6432Node\DuOS"))
                    {
                        if (regKey != null)
                        {
                            var installDirobj = regKey.GetValue(@"InstallDir");
                            if (installDirobj != null)
                            {
                                installDir = installDirobj.ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A missing key, a missing value and an exception all end in an empty string, so
                // callers cannot tell them apart.
                installDir = string.Empty;
                LogHelper.Error(ex);
            }
            return installDir;
        }

        /// <summary>
        /// 退出DuOS
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ExitDuOS(bool killAllProcess = false)
        {
            var result = false;
            try
            {
                var processes = Process.GetProcesses();
                // Matches by name prefix, so every DuOS_ process and every DuOSEngine process is
                // included.
                var hitProcessList = processes.Where(p => p.ProcessName.StartsWith("DuOS_") || p.ProcessName.StartsWith("DuOSEngine")).ToList();
                if (killAllProcess)
                {
                    // Only the first process found with this name is added.
                    var process = Process.GetProcessesByName("Androidkey");
                    if (process.Length > 0)
                        hitProcessList.Add(process[0]);
                }
                if (hitProcessList != null && hitProcessList.Count > 0)
                {
                    foreach (var process in hitProcessList)
                    {
                        try
                        {
                            // A process that cannot be killed, or has already exited, is skipped,
                            // and the others are still attempted.
                            process.Kill();
                        }
                        catch { }
                    }
                    // True means matching processes were found, not that every kill succeeded. The
                    // result is false when nothing matched.
                    result = true;
                }
            }
            catch (Exception ex)
            {
                result = false;
                LogHelper.Error(ex);
            }

            return result;
        }

        /// <summary>
        /// 安装APP
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool InstallApp(string apkPath)
        {
            var result = false;

            try
            {
                Task task = null;
                CancellationTokenSource cancelTokenSource = null;
                // Returns false without doing anything when the emulator files are missing.
                if (HasInstallDuOS())
                {
                    if (!DuOSHasStart())
                    {
                        // Any partly running emulator processes are cleared before a fresh start,
                        // so the readiness checks below see the new instance.
                        ExitDuOS();
                        DuOSUtility.CreateProcess(DuOSClientPath.DuOS_MainProgram_Path, "", ProcessPermissions.Medium);
                        var mainWin = IntPtr.Zero;
                        // Polls every 100 ms with no time limit until the emulator window appears.
                        // Meanwhile it keeps pulling the host window to the front.
                        while (true)
                        {
                            SetActiveWindow(SystemUtility.MainHWND);
                            if (DuOSMainWindowHandle != IntPtr.Zero)
                            {
                                break;
                            }
                            Thread.Sleep(100);
                        }

                        DuOSHttpServer.StartServer();

                        // Each pass hides the emulator window (show command 0) and keeps the host
                        // in front until the HTTP server reports the client online. This loop has
                        // no time limit either.
                        while (true)
                        {
                            WindowsAPI.ShowWindow(DuOSMainWindowHandle, 0);
                            SetActiveWindow(SystemUtility.MainHWND);
                            if (DuOSHttpServer.GetClientOnlineState())
                            {
                                cancelTokenSource = new CancellationTokenSource();
                                // A background loop keeps the emulator hidden and the host focused
                                // every 300 ms for the whole install, until cancelled after the
                                // installer returns.
                                task = Task.Factory.StartNew(() =>
                                {
                                    while (!cancelTokenSource.IsCancellationRequested)
                                    {
                                        SetActiveWindow(SystemUtility.MainHWND);
                                        WindowsAPI.ShowWindow(DuOSMainWindowHandle, 0);
                                        System.Threading.Thread.Sleep(300);
                                    }
                                }, cancelTokenSource.Token);

                                // After the client comes online, it waits a further eight seconds
                                // before starting the installer.
                                Thread.Sleep(8000);
                                break;
                            }
                            Thread.Sleep(500);
                        }
                    }
                    // The APK path is wrapped in quotes so a path with spaces reaches the
                    // installer as one argument.
                    DuOSUtility.StartProcess(DuOSClientPath.DuOS_InstallAppProgram_Path, "\"" + apkPath + "\"", true);
                    // The token source exists only when this call started the emulator itself.
                    if (cancelTokenSource != null)
                    {
                        cancelTokenSource.Cancel();
                    }
                    result = true;
                }
            }
            catch (Exception ex)
            {
                result = false;
                LogHelper.Error(ex);
            }
            finally
            {
                // The server is stopped on every path, including a failure and the case where this
                // call never started it.
                DuOSHttpServer.StopServer();
            }

            return result;
        }

        /// <summary>
        /// 启动APP
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StartApp(string packageName, string activityName, string bgUrl = "")
        {
            if (HasInstallDuOS())
            {
                // The taskbar is hidden before launch, and nothing in this class shows it again.
                global::SystemUtility.ProcessHelper.HideTaskBar(true);
                if (!DuOSHasStart())
                {
                    ExitDuOS();
                }
                // The package and activity are stored so the Alt+A handler and the controller
                // combo can restart the same app later.
                currentPackageName = packageName;
                currentActivityName = activityName;

                // With package "pkg" and activity "Act" the arguments are "pkg /q /eAct". The
                // launch happens whether or not the emulator was already running.
                DuOSUtility.CreateProcess(DuOSClientPath.DuOS_MainProgram_Path, string.Format("{0} /q /e{1}", packageName, activityName), ProcessPermissions.Medium);
                // Blocks the caller until the main emulator process exists, then starts the 15 ms
                // timer.
                GamePadInit();

                HotKeyInit();
                DuOSHttpServer.StartServer();
                Task.Factory.StartNew(() =>
                {
                    // Waits for the client only when the emulator is not fully up. Then it sends
                    // the background URL, if one was given.
                    if (!DuOSHasStart())
                    {
                        while (true)
                        {
                            if (DuOSHttpServer.GetClientOnlineState())
                            {
                                break;
                            }
                            Thread.Sleep(500);
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(bgUrl))
                    {
                        DuOSHttpServer.UpdateClientBg(bgUrl);
                    }
                });
            }
        }

        /// <summary>
        /// 卸载APP
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool UninstallApp(string appName, string packageName)
        {

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool DuOSHasStart()
        {
            var hasStart = false;
            try
            {
                // All three names must be present. The running state is decided by the number of
                // matching processes being equal to three.
                string[] processNameList = "DuOS_MainProgram,DuOSManager,DuOSLibApplication".Split(',');

                var duOSStartupStatus = Process.GetProcesses().Where(matchProcess => processNameList.Contains(matchProcess.ProcessName)).ToArray();
                hasStart = processNameList.Length == duOSStartupStatus.Length;
            }
            catch (Exception ex)
            {
                hasStart = false;
                LogHelper.Error(ex);
            }

            return hasStart;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetActiveWindow(IntPtr hwnd)
        {
            // Both calls are made on the same handle to bring the host window to the foreground.
            WindowsAPI.SetForegroundWindow(hwnd);
            WindowsAPI.SwitchToThisWindow(hwnd, true);
        }
        #endregion 全局方法

        #region 手柄功能

        /// <summary>
        /// Handlers are added without removing earlier ones. A second call without GamePadDispose
        /// in between would run every handler twice.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void GamePadInit()
        {
            SelectedController.APressed += _selectedController_APressed;
            SelectedController.BPressed += _selectedController_BPressed;
            SelectedController.XPressed += _selectedController_XPressed;
            SelectedController.YPressed += _selectedController_YPressed;
            SelectedController.StateChanged += _selectedController_StateChanged;
            SelectedController.LBPressed += _selectedController_LBPressed;
            SelectedController.RBPressed += _selectedController_RBPressed;
            SelectedController.LeftStickChanged += SelectedController_LeftStickChanged;
            SelectedController.RightTriggerPressed += SelectedController_RightTriggerPressed;

            // Polls once a second, with no time limit, for the first name in the list, the main
            // emulator program.
            while (true)
            {
                if (global::SystemUtility.ProcessHelper.ProcessExists("DuOS_MainProgram,DuOSManager,DuOSLibApplication".Split(',')[0]) != null)
                    break;
                Thread.Sleep(1000);
            }
            // A DispatcherTimer raises Tick on the dispatcher of the thread that creates it, so
            // this method must run on a thread that has one.
            timer = new System.Windows.Threading.DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 0, 0, 15);
            timer.Tick += _timer_Tick;
            timer.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void GamePadDispose()
        {
            try
            {
                // If the timer is already null, the exception is logged here, the handler removals
                // below are skipped, and the handlers stay attached.
                timer.Stop();
                timer = null;

                SelectedController.APressed -= _selectedController_APressed;
                SelectedController.BPressed -= _selectedController_BPressed;
                SelectedController.XPressed -= _selectedController_XPressed;
                SelectedController.YPressed -= _selectedController_YPressed;
                SelectedController.StateChanged -= _selectedController_StateChanged;
                SelectedController.LBPressed -= _selectedController_LBPressed;
                SelectedController.RBPressed -= _selectedController_RBPressed;
                SelectedController.LeftStickChanged -= SelectedController_LeftStickChanged;
                SelectedController.RightTriggerPressed -= SelectedController_RightTriggerPressed;

            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void _timer_Tick(object sender, EventArgs e)
        {
            // Combo requests from the controller are handled here, on the timer's thread, rather
            // than in the controller event itself.
            if (startKeyPressed)
            {
                startKeyPressed = false;
                OnHotKeyAHandler(null);
            }
            if (hideKeyPressed)
            {
                hideKeyPressed = false;
                OnHotKeyBHandler(null);
            }

            //调整游戏音量大小
            if (SelectedController.RightTrigger > 15)
            {
                if (AudioDevice.AudioEndpointVolume.MasterVolumeLevelScalar <= 0.99f)
                {
                    AudioDevice.AudioEndpointVolume.MasterVolumeLevelScalar += 0.01f;
                }
                else
                {
                    // Values above 0.99 snap to 1, so 0.995 becomes 1 and never rises past the
                    // maximum.
                    AudioDevice.AudioEndpointVolume.MasterVolumeLevelScalar = 1f;
                }
            }
            else if (SelectedController.LeftTrigger > 15)
            {
                if (AudioDevice.AudioEndpointVolume.MasterVolumeLevelScalar >= 0.01f)
                {
                    AudioDevice.AudioEndpointVolume.MasterVolumeLevelScalar -= 0.01f;
                }
                else
                {
                    // Values below 0.01 snap to 0, so 0.005 becomes 0 instead of going negative.
                    AudioDevice.AudioEndpointVolume.MasterVolumeLevelScalar = 0;
                }
            }
            // Once the main emulator process is gone, the full teardown runs, including stopping
            // the HTTP server and this timer.
            var initProcess = global::SystemUtility.ProcessHelper.ProcessExists("DuOS_MainProgram,DuOSManager,DuOSLibApplication".Split(',')[0]);
            if (initProcess == null)
            {
                DisposeDuOS(true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void _selectedController_APressed(object sender, SystemInput.XboxControllerKeyStateChangedEventArgs e)
        {
            // The numbers passed to SimulationKey are Win32 virtual-key codes: 13 is Enter for A,
            // 27 is Escape for B and 93 is the Apps key for Y.
            SimulationKey(13);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void _selectedController_BPressed(object sender, SystemInput.XboxControllerKeyStateChangedEventArgs e)
        {
            SimulationKey(27);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void _selectedController_YPressed(object sender, SystemInput.XboxControllerKeyStateChangedEventArgs e)
        {
            SimulationKey(93);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void _selectedController_XPressed(object sender, SystemInput.XboxControllerKeyStateChangedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void _selectedController_LBPressed(object sender, SystemInput.XboxControllerKeyStateChangedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void _selectedController_RBPressed(object sender, SystemInput.XboxControllerKeyStateChangedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SelectedController_LeftStickChanged(object sender, SystemInput.XboxControllerStateChangedEventArgs e)
        {
            // Stick values range over a signed 16-bit axis, and 18000 is the deflection needed to
            // act. Horizontal is checked before vertical, so a diagonal sends Right or Left (39 or
            // 37), never Up or Down (38 or 40).
            if (e.CurrentInputState.Gamepad.sThumbLX > 18000)
            {
                SimulationKey(39);
                // The 200 ms pause throttles the repeated arrow keys while the stick is held. It
                // also blocks the thread that raised the event.
                Thread.Sleep(200);
            }
            else if (e.CurrentInputState.Gamepad.sThumbLX < -18000)
            {
                SimulationKey(37);
                Thread.Sleep(200);
            }
            else if (e.CurrentInputState.Gamepad.sThumbLY > 18000)
            {
                SimulationKey(38);
                Thread.Sleep(200);
            }
            else if (e.CurrentInputState.Gamepad.sThumbLY < -18000)
            {
                SimulationKey(40);
                Thread.Sleep(200);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void _selectedController_StateChanged(object sender, SystemInput.XboxControllerStateChangedEventArgs e)
        {
            // Left shoulder with A requests an app restart, and left shoulder with B requests a
            // teardown. Both flags are recomputed on every state change.
            startKeyPressed = selectedController.IsLeftShoulderPressed && selectedController.IsAPressed;
            hideKeyPressed = selectedController.IsLeftShoulderPressed && selectedController.IsBPressed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SelectedController_RightTriggerPressed(object sender, SystemInput.XboxControllerTriggerChangedEventArgs e)
        {

        }
        #endregion 手柄功能

        #region 热键功能

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void HotKeyInit()
        {
            try
            {
                // Unregistering the earlier pair first lets StartApp be called repeatedly without
                // registering the same Alt+A or Alt+B twice.
                if (hotKeyA != null)
                {
                    hotKeyA.Unregister();
                }
                hotKeyA = new DuOSHotKey(System.Windows.Input.Key.A, KeyModifier.Alt, OnHotKeyAHandler, true);

                if (hotKeyB != null)
                {
                    hotKeyB.Unregister();
                }
                hotKeyB = new DuOSHotKey(System.Windows.Input.Key.B, KeyModifier.Alt, OnHotKeyBHandler, true);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnHotKeyAHandler(DuOSHotKey hotKey)
        {
            // Kills the current app and relaunches it with the stored package and activity. The
            // timer path calls this with a null hotkey, so the parameter is not used.
            DuOSHttpServer.KillClientProcess(currentPackageName);
            DuOSUtility.CreateProcess(DuOSClientPath.DuOS_MainProgram_Path, string.Format("{0} /q /e{1}", currentPackageName, currentActivityName), ProcessPermissions.Medium);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnHotKeyBHandler(DuOSHotKey hotKey)
        {
            DisposeDuOS();
        }
        #endregion 热键功能

        #region 安卓模拟器操作
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void DisposeDuOS(bool stopSocket = false)
        {
            // Tears down the session: it stops controller input and the timer, hides the emulator
            // window, refocuses the host and kills the current app. The global hotkeys stay
            // registered.
            GamePadDispose();
            WindowsAPI.ShowWindow(DuOSMainWindowHandle, 0);
            SetActiveWindow(SystemUtility.MainHWND);
            DuOSHttpServer.KillClientProcess(currentPackageName);
            // Only the process-gone path from the timer passes true. The Alt+B and controller
            // combo paths keep the HTTP server running.
            if (stopSocket)
            {
                DuOSHttpServer.StopServer();
            }
        }
        #endregion

        /// <summary>
        /// 解析Apk
        /// </summary>
        /// <param name="apkPath">Apk全路径</param>
        /// <returns>Apk信息</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Model.ApkInfo GetApkInfo(string apkPath)
        {
            Model.ApkInfo apk = null;
            try
            {
                // Any failure is logged and leads to a null result, so callers must check for
                // null.
                apk = ApkUtility.GetApkInfo(apkPath);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
            return apk;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SimulationKey(uint keyCode)
        {
            try
            {
                var processes = Process.GetProcessesByName("HOMEClient");
                // Keys are sent only when a HOMEClient process is running and the first one found
                // has a blank main window title. Otherwise the press is dropped.
                if (processes.Length > 0 && string.IsNullOrWhiteSpace(processes[0].MainWindowTitle))
                {
                    // Posts WM_KEYDOWN, waits 100 ms and then posts WM_KEYUP to the emulator
                    // window. Because the messages are posted, the target does not need focus.
                    WindowsAPI.PostMessage(DuOSMainWindowHandle, 0x0100, keyCode, 0);
                    Thread.Sleep(100);
                    WindowsAPI.PostMessage(DuOSMainWindowHandle, 0x0101, keyCode, 0);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }
    }
    #endregion DuOSApi
}
#pragma warning restore 1591
