/*
 * Lists the runtime packages a program depends on, shows whether each is installed, and downloads
 * and silently installs the missing ones from inside a WPF control. On construction, if a run is
 * already going, rows are rebuilt from the existing tasks; otherwise InitialzeDriverCollections
 * fills DownloadDriverTask.DownloadTasks from the properties of DriverSoftUrl, and CheckSoftDriver
 * shows each row as installed or not. DownloadAndInstall starts a 2.5 second DispatcherTimer and
 * queues downloads through the Downloader WXL_ calls. On each tick, DisplayDownloadAndInstall
 * polls download progress, launches an installer process only while no task is marked installing,
 * and watches that process until the installed-check passes or the retry limits run out. Task
 * state lives in DownloadDriverTask's members rather than in this control, so it survives the
 * control being closed and opened again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Fasterflect;
using Plugin_Set.Common;
using Plugin_Set.Model;
using Plugin_Set.Service;
using SystemCommon;
using SystemCommon.EntitiesCommen;
using SystemCommon.SysControl;
using SystemCommon.SysModel;
using SystemDownLoad;
using SystemInput;
using SystemUtility;

namespace Plugin_Set
{
    /// <summary>
    /// DriverInstall.xaml 的交互逻辑
    /// </summary>
    [Description("下载功能")]
    public partial class DriverInstall : UserControl
    {
        /// <summary>
        /// Invoked on B, Escape or Back to leave the page; it may be null, in which case those keys
        /// do nothing.
        /// </summary>
        private Action _callBack;

        public DriverInstall(Action callBack = null)
        {
            InitializeComponent();
            // Must run after InitializeComponent, because it fills spOperationMsgList and reads
            // btnA.
            DisplayDownloadOrCheck();

            // There is nothing to start in either case, and DownloadAndInstall would return early
            // anyway, so the A button is hidden.
            if (DownloadDriverTask.IsAllInstalled || DownloadDriverTask.IsRunning)
            {
                btnA.Visibility = Visibility.Collapsed;
            }

            _callBack = callBack;
            // Starts the stall counter that CheckDownloadProgress compares against 10.
            _timeCount = 0;
        }

        #region Display Or Check
        #region countinue downloading

        /// <summary>
        /// 改变显示的信息
        /// </summary>
        [Description("显示下载和安装界面")]
        public void DisplayDownloadAndInstall()
        {
            // Runs once from DisplayDownloadOrCheck and then on every timer tick. Each task is
            // matched to its row by DriverKey, and tasks that have no row are skipped. For a task
            // that is not installed, it moves through download, then fail or success, then
            // install.
            try
            {
                List<DriverEnviromentCheckInfo> checkChildren;
                DriverEnviromentCheckInfo needdo;
                foreach (var driver in DownloadDriverTask.DownloadTasks)
                {
                    //找到此
                    checkChildren = spOperationMsgList.Children.ConvertAll(a => (DriverEnviromentCheckInfo)a);
                    needdo =
                        checkChildren.Where(i => i.DriverKey == driver.DriverName)
                            .FirstNonDefault();
                    if (needdo != null)
                    {
                        //已经安装成功
                        if (driver.IsInstalled)
                        {
                            needdo.SetContent(needdo.DriverKey, needdo.txtDriverName.Text,
                                StringHelper.StrState[EnumStringResouceState.installsuccess], true);
                        }
                        else
                        {
                            // Once DownloadPercent reaches 1 it stays at 1 whatever a later query
                            // says. Otherwise it takes the polled value, which is -1 when
                            // CheckDownloadProgress gives the task up.
                            Tuple<bool, float> state = CheckDownloadProgress(driver);
                            driver.DownloadPercent = driver.DownloadPercent == 1 ? 1 : state.Item2;
                            // IsInstallSuccess is nullable, so only an explicit false lands here;
                            // null means still undecided and goes on to the download row. For
                            // example, state (false, -1) sets DownloadPercent to -1 and
                            // IsInstallSuccess to false, which shows the fail row.
                            if (driver.DownloadPercent < 1 &&
                                driver.IsInstallSuccess == false)
                            {
                                needdo.SetContent(needdo.DriverKey, needdo.txtDriverName.Text,
                                    StringHelper.StrState[EnumStringResouceState.installfail], false);
                                continue;
                            }
                            // The fraction, between 0 and 1, is passed to the row as its progress.
                            if (driver.DownloadPercent < 1)
                            {
                                needdo.SetContent(needdo.DriverKey, needdo.txtDriverName.Text,
                                    StringHelper.StrState[EnumStringResouceState.download],
                                    null, driver.DownloadPercent);

                                continue;
                            }
                            if (driver.DownloadPercent == 1)
                            {
                                if (driver.IsInstallSuccess == false)
                                {
                                    needdo.SetContent(needdo.DriverKey, needdo.txtDriverName.Text,
                                        StringHelper.StrState[EnumStringResouceState.installfail],
                                        false);
                                    continue;
                                }
                                // A null result falls through to the install phase below.
                                if (driver.IsInstallSuccess == true)
                                {
                                    needdo.SetContent(needdo.DriverKey, needdo.txtDriverName.Text,
                                        StringHelper.StrState[EnumStringResouceState.installsuccess],
                                        true);
                                    continue;
                                }
                                // While installing, CheckInstall runs every tick: it re-runs the
                                // installed-check and relaunches the installer if its process is
                                // gone.
                                if (driver.IsInstalling)
                                {
                                    needdo.SetContent(needdo.DriverKey, needdo.txtDriverName.Text,
                                        StringHelper.StrState[EnumStringResouceState.installing]);
                                    CheckInstall(driver);
                                }
                                else if (!driver.IsInstalled)
                                {
                                    needdo.SetContent(needdo.DriverKey, needdo.txtDriverName.Text,
                                        StringHelper.StrState[EnumStringResouceState.noinstall]);
                                    //netframewrokxna4.0安装netframework2.0需要此
                                    if (needdo.DriverKey == EnumDriverSoft.xna31.ToString())
                                    {
                                        bool net20State = CheckDotNet20();
                                        if (!net20State)
                                        {
                                            continue;
                                        }
                                    }
                                    // Only one task installs at a time: a new installer starts
                                    // only when no task is marked installing. Setting IsInstalling
                                    // sends this task into the installing branch on later ticks
                                    // and makes the others wait.
                                    if (
                                        !DownloadDriverTask.DownloadTasks.Any(
                                            i => i.IsInstalling))
                                    {
                                        if (!driver.IsInstalling)
                                        {
                                            MakeDriverInstall(driver);
                                        }
                                        driver.IsInstalling = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // A failure abandons the rest of this pass; the next tick starts the pass over.
                LogHelper.Error(exception, "");
            }
        }
        #endregion

        /// <summary>
        /// 初始化安装信息，下载链接，描述，安装状态
        /// </summary>
        [Description("检查驱动安装状态，并初始化DownloadDriverTask")]
        public void InitialzeDriverCollections()
        {
            // Replaces the list outright, so download task ids, percentages and fail counters from
            // an earlier run are lost.
            DownloadDriverTask.DownloadTasks = new List<DriverInstallModel>();

            DriverSoftUrl url = new DriverSoftUrl();

            // One task per public property of DriverSoftUrl, named after the property. The name
            // must match an EnumDriverSoft name for IsDriverInstalled and MakeDriverInstall to act
            // on it; any other name counts as not installed and never gets an installer.
            foreach (var item in typeof(DriverSoftUrl).GetProperties())
            {
                // A starting URL from a fresh DriverSoftUrl; DownloadDriver later overwrites it
                // with the address the server returns.
                var temp = url.TryGetPropertyValue(item.Name);
                var model = new DriverInstallModel
                {
                    DriverName = item.Name,
                    DownloadUrl = temp == null ? null : temp.ToString()
                };
                model.IsInstalled = IsDriverInstalled(model.DriverName);
                // Only already-installed tasks get a success flag here; the others keep the
                // model's default.
                if (model.IsInstalled)
                {
                    model.IsInstallSuccess = true;
                }

                // The property's Description attribute becomes the row's display text, or null
                // when the property has none.
                var des =
                    TypeDescriptor.GetProperties(url)[item.Name].Attributes[
                        typeof(DescriptionAttribute)] as DescriptionAttribute;
                model.DriverDesc = des == null ? null : des.Description;
                DownloadDriverTask.DownloadTasks.Add(model);
            }
        }

        [Description("显示下载页面还是检查页面")]
        private void DisplayDownloadOrCheck()
        {
            // A run is already going, for example when the control is opened again. Only tasks
            // whose DownloadTask is not 0 get a row, so tasks never queued (skipped as installed,
            // or with no URL) are left out.
            if (DownloadDriverTask.IsRunning)
            {
                foreach (var task in DownloadDriverTask.DownloadTasks.Where(i => i.DownloadTask != 0))
                {
                    var op = new DriverEnviromentCheckInfo();
                    op.SetContent(task.DriverName, task.DriverDesc,
                        task.DownloadPercent == 1
                            ? StringHelper.StrState[EnumStringResouceState.installing]
                            : StringHelper.StrState[
                                EnumStringResouceState.download]);
                    spOperationMsgList.Children.Add(op);
                }
                // Shows the current state at once instead of a plain downloading/installing label.
                DisplayDownloadAndInstall();
            }
            else
            {
                //初始化下载列表
                InitialzeDriverCollections();

                // No run is going: check the installed state of every package afresh and show
                // static rows.
                CheckSoftDriver();
            }
        }

        /// <summary>
        /// 检查驱动状态，并且显示该状态
        /// </summary>
        [Description("检查驱动")]
        private void CheckSoftDriver()
        {
            // Clearing first lets this be called again, from the constructor path and when the
            // timer finishes, without duplicate rows.
            spOperationMsgList.Children.Clear();

            try
            {
                foreach (DriverInstallModel driver in DownloadDriverTask.DownloadTasks)
                {
                    DriverEnviromentCheckInfo op = new DriverEnviromentCheckInfo();

                    op.SetContent(driver.DriverName, driver.DriverDesc,
                        driver.IsInstalled
                            ? StringHelper.StrState[EnumStringResouceState.installsuccess]
                            : StringHelper.StrState[EnumStringResouceState.noinstall], driver.IsInstalled);
                    spOperationMsgList.Children.Add(op);
                }
            }
            catch (Exception e)
            {
                LogHelper.Error(e, "");
                // BeginInvoke defers the alert until the current dispatcher work is done; the
                // message joins the A button's caption with the checkserver text.
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    DialogHelper.Alert(btnA.Content + StringHelper.StrState[EnumStringResouceState.checkserver], null);
                }));
            }
        }
        #endregion
        #region download

        /// <summary>
        /// 显示需要下载的软件
        /// </summary>
        [Description("display下载软件")]
        private void DownloadDriver()
        {
            // Fetches the server's address list on every call. Each task that is not installed
            // gets a row and then is either queued for download or taken as already downloaded.
            spOperationMsgList.Children.Clear();
            // The returned info object is read by property name, so each DriverName must match a
            // property on it, or the task gets a null URL.
            var getURL = ServiceServerURL.GetServerURL();
            foreach (
                DriverInstallModel item in
                    DownloadDriverTask.DownloadTasks.Where(i => !i.IsInstalled)
                )
            {
                DriverEnviromentCheckInfo op = new DriverEnviromentCheckInfo();
                spOperationMsgList.Children.Add(op);

                var temp = getURL.info.TryGetPropertyValue(item.DriverName);
                item.DownloadUrl = temp == null ? null : temp.ToString();
                if (item.DownloadUrl == null)
                {
                    // No address from the server: shown as failed so the others still finish.
                    op.SetContent(item.DriverName, item.DriverDesc, StringHelper.StrState[EnumStringResouceState.installfail], false);
                    // A false flag with DownloadPercent below 1 makes DisplayDownloadAndInstall
                    // show this row as failed on every tick.
                    item.IsInstallSuccess = false;
                    continue;
                }

                // Takes everything after the last '/'. For "a/b/setup.exe" (length 13, last '/' at
                // 3) that is Substring(4, 9), giving "setup.exe". With no '/', LastIndexOf gives
                // -1 and the whole URL is used.
                var realFileName =
                    item.DownloadUrl.Substring(item.DownloadUrl.LastIndexOf("/") + 1,
                        item.DownloadUrl.Length - item.DownloadUrl.LastIndexOf("/") - 1);
                string localDownloadPath = string.Format(@"{0}\{1}", DriverDownloadPath, realFileName); //本地文件路径

                // A file already on disk counts as fully downloaded. DownloadTask is set to 1 so
                // it is not 0, which keeps the row in DisplayDownloadOrCheck;
                // CheckDownloadProgress returns early for it because its percent is 1.
                if (File.Exists(localDownloadPath))
                {
                    op.SetContent(item.DriverName, item.DriverDesc,
                        StringHelper.StrState[EnumStringResouceState.noinstall]);
                    item.DownloadPercent = 1;
                    item.DownloadTask = 1;
                }
                else
                {
                    op.SetContent(item.DriverName, item.DriverDesc,
                        StringHelper.StrState[EnumStringResouceState.download]);
                    // Stores the Downloader task id, or 0 when the URL is empty.
                    item.DownloadTask = DownloadDriver(realFileName, item.DownloadUrl);
                }
            }
        }

        /// <summary>
        /// 又下载又安装.下载才会执行安装
        /// </summary>
        [Description("下载并安装软件")]
        public void DownloadAndInstall()
        {
            // The network check comes first; without a connection nothing changes except the
            // alert.
            if (!DefaultRequestClient.CheckConnectedWeb())
            {
                DialogHelper.Alert(StringHelper.StrState[EnumStringResouceState.checknetwork], null);
                return;
            }
            // Keeps a second press from starting a parallel run.
            if (DownloadDriverTask.IsRunning || DownloadDriverTask.IsAllInstalled)
            {
                return;
            }
            btnA.Visibility = Visibility.Collapsed;
            // The timer starts before the downloads are queued, but DispatcherTimer ticks run on
            // this same thread, so the first tick cannot run until DownloadDriver returns.
            IntialTimer();
            DownloadDriver();
        }
        #endregion

        #region btnclicked

        /// <summary>
        /// The A, B, X and Y buttons synthesise Enter, Back, F2 and F3, so mouse and keyboard input
        /// both come through this one handler.
        /// </summary>
        private void DriverInstall_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.A || e.Key == Key.Enter)
            {
                AudioHelper.Play(SysAudio.Click, false);
                DownloadAndInstall();
            }
            else if (e.Key == Key.B || e.Key == Key.Escape || e.Key == Key.Back)
            {
                AudioHelper.Play(SysAudio.Click, false);
                if (_callBack != null)
                    _callBack();
            }
            else if (e.Key == Key.X || e.Key == Key.F2)
            {
                // Resets only the dx task's flags. Because DownloadDriver queues only tasks that
                // are not installed, this makes the run download and install dx again, while the
                // other tasks keep their state.
                var dxTask =
                    DownloadDriverTask.DownloadTasks.Where(x => x.DriverName == EnumDriverSoft.dx.ToString())
                        .FirstOrDefault();
                dxTask.IsInstalled = false;
                dxTask.IsInstallSuccess = default(bool?);
                dxTask.IsInstalling = false;
                DownloadAndInstall();
            }
                //全部重新安装
            else if (e.Key == Key.Y || e.Key == Key.F3)
            {
                // Resets every task, so the run downloads and reinstalls all of them.
                foreach (var task in DownloadDriverTask.DownloadTasks)
                {
                    task.IsInstalled = false;
                    task.IsInstallSuccess = default(bool?);
                    task.IsInstalling = false;
                }
                DownloadAndInstall();
            }
        }

        private void btnB_Click(object sender, RoutedEventArgs e)
        {
            KeyboardAPI.KeyClick((byte)KeyInterop.VirtualKeyFromKey(Key.Back));
        }

        private void btnA_Click(object sender, RoutedEventArgs e)
        {
            KeyboardAPI.KeyClick((byte)KeyInterop.VirtualKeyFromKey(Key.Enter));
        }

        /// <summary>
        /// Counts timer ticks up to 10. CheckDownloadProgress resets it to 0 whenever a task shows
        /// progress, and at 10 (about 25 seconds of 2.5 second ticks) it treats a stalled download
        /// as failed. The counter is shared by all tasks, so progress on any one task resets it.
        /// </summary>
        private int _timeCount;

        private DispatcherTimer _timer;

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus inside the control lets the bubbling KeyDown reach DriverInstall_OnKeyDown.
            operationScrollView.Focus();
        }

        private void IntialTimer()
        {
            // Ticks every 2500 ms; the stall rule and the retry limits are measured in these
            // ticks.
            _timer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 0, 2500) };
            _timer.Tick += timer_Tick;
            _timer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Capping at 10 keeps the counter at the stall threshold instead of growing without
            // limit.
            if (_timeCount < 10)
            {
                _timeCount++;
            }
            try
            {
                // At the end, the timer stops, a retry button appears if anything is still
                // missing, and the registry is checked again to show the final static list.
                // InitialzeDriverCollections replaces the tasks, so their counters are reset for
                // the next run.
                if (DownloadDriverTask.IsFinishedInstalled || DownloadDriverTask.IsAllInstalled)
                {
                    _timer.Stop();
                    if (!DownloadDriverTask.IsAllInstalled)
                    {
                        btnA.Visibility = Visibility.Visible;
                        btnA.Content = StringHelper.StrState[EnumStringResouceState.downag];
                    }
                    InitialzeDriverCollections();
                    CheckSoftDriver();
                }
                else
                {
                    DisplayDownloadAndInstall();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
            }
        }

        private void btnX_Click(object sender, RoutedEventArgs e)
        {
            KeyboardAPI.KeyClick((byte)KeyInterop.VirtualKeyFromKey(Key.F2));
        }

        private void btnY_Click(object sender, RoutedEventArgs e)
        {
            KeyboardAPI.KeyClick((byte)KeyInterop.VirtualKeyFromKey(Key.F3));
        }

        #endregion

        #region ExcuteCmd

        #region install driver

        /// <summary>
        /// download文件夹地址
        /// </summary>
        public string DriverDownloadPath
        {
            // Recomputed on every read, so each access may create the folder again if it is
            // missing.
            get { return GetAppFileFolder(); }
        }

        /// <summary>
        /// 驱动的下载路径
        /// </summary>
        /// <returns></returns>
        [Description("驱动的下载路径")]
        private string GetAppFileFolder()
        {
            // Built from BasicSettings.Drive, and created if missing so that downloads, extraction
            // and installers have a folder to use.
            string path = string.Format("", BasicSettingHelper.BasicSettings.Drive, "", "");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        /// <summary>
        /// The Slient* methods share one pattern: they build the full path under
        /// DriverDownloadPath, format it into a command, and return ExcuteCommand's process id,
        /// which is 0 on failure.
        /// </summary>
        [Description("静默安装msi文件")]
        private int SlientInstallMsi(string fileName)
        {
            string filePath = string.Format(@"{0}\{1}", DriverDownloadPath, fileName);
            string command = string.Format("", filePath);
            return ExcuteCommand(command);
        }

        [Description("静默安装exe文件")]
        private int SlientInstallWindowsSp(string fileName)
        {
            string filePath = string.Format(@"{0}\{1}", DriverDownloadPath, fileName);
            string command = string.Format("", filePath);
            return ExcuteCommand(command);
        }

        [Description("静默安装exe文件")]
        private int SlientInstallWindowsUpdate(string fileName)
        {
            string filePath = string.Format(@"{0}\{1}", DriverDownloadPath, fileName);
            string command = string.Format("", filePath);
            return ExcuteCommand(command);
        }

        private int SlientInstallExec(string fileName)
        {
            string filePath = string.Format(@"{0}\{1}", DriverDownloadPath, fileName);
            string command = string.Format("", filePath);
            return ExcuteCommand(command);
        }

        /// <summary>
        /// Launches a hidden process without the shell and does not wait for it. The returned Id is
        /// stored as IntallProcessId, so CheckInstall can tell later whether the installer is still
        /// running. On failure it returns 0, which IsDriverInstallProcessExistsById reads as no
        /// process, and CheckInstall then retries.
        /// </summary>
        [Description("返回安装进程的ID")]
        private int ExcuteCommand(string command)
        {
            try
            {
                Process process = new Process();
                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    FileName = "",
                    Arguments = command
                };
                process.StartInfo = startInfo;
                process.Start();
                return process.Id;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
                return 0;
            }
        }

        [Description("安装vc2005sp1")]
        private int InstallVc2005Sp1(string fileName)
        {
            string filePath = string.Format(@"{0}\{1}", DriverDownloadPath, fileName);
            string command = string.Format("", filePath);
            return ExcuteCommand(command);
        }

        /// <summary>
        /// The archive is extracted only when the target folder does not exist yet, so an existing
        /// folder is reused as it is; the setup inside it is then run through SlientInstallExec.
        /// </summary>
        [Description("安装DirectX")]
        private int InstallDirectX(string fileName)
        {
            string filePath = string.Format(@"{0}\{1}", DriverDownloadPath, fileName);
            string extractPath = string.Format(@"{0}\{1}", DriverDownloadPath, "");
            if (!Directory.Exists(extractPath))
            {
                new SevenZipUtils().ExtractFiles(filePath, extractPath, null);
            }
            string setupFile = string.Format("", extractPath);
            return SlientInstallExec(setupFile);
        }

        /// <summary>
        /// For OS major version 6 and above it extracts the package and runs a tool from the system
        /// directory, with a separate command on Windows7 (6.1); older systems use
        /// SlientInstallWindowsSp.
        /// </summary>
        [Description("安装dotnetFramework")]
        private int InstallDotNetFramework(string fileName)
        {
            if (Environment.OSVersion.Version.Major >= 6)
            {
                string system32Path = GetSystem32Directory();
                string filePath = string.Format(@"{0}\{1}", DriverDownloadPath, fileName);
                string extractPath = string.Format("", DriverDownloadPath, "");
                if (!Directory.Exists(extractPath))
                {
                    new SevenZipUtils().ExtractFiles(filePath, extractPath, null);
                }
                string toolPath = string.Format("", system32Path);
                if (GetOsVersion() == EnumOsWinVersion.Windows7)
                {
                    return ExcuteCommand(string.Format("", toolPath));
                }
                return ExcuteCommand(string.Format("", toolPath, extractPath));
            }
            return SlientInstallWindowsSp(fileName);
        }

        /// <summary>
        /// Counts as installed only when the value read from the registry equals the expected
        /// version string; a missing value does not match.
        /// </summary>
        private bool CheckDirectX11()
        {
            string keyPath = "";
            string version = RegistryHelper.ReadRegistry(keyPath, "");
            return version == "";
        }

        [Description("检查XNA FrameWork3.1 是否已安装")]
        private bool checkXna31()
        {
            // The key is chosen by whether the OS is 64-bit, since the two registry layouts
            // differ.
            string keyPath = EnvironmentHelper.Is64BitOperatingSystem ? "" : "";
            return RegistryHelper.CheckRegistry(keyPath);
        }

        [Description("检查XNA FrameWork4.0 是否已安装")]
        private bool checkXna40()
        {
            string keyPath = EnvironmentHelper.Is64BitOperatingSystem ? "" : "";
            return RegistryHelper.CheckRegistry(keyPath);
        }

        [Description("检查dotnet FrameWork3.5 是否已安装")]
        private bool CheckDotNet35()
        {
            string keyPath = "";
            return RegistryHelper.CheckRegistry(keyPath);
        }

        /// <summary>
        /// Called only from the xna31 gate in DisplayDownloadAndInstall, which holds that install
        /// back until this check passes.
        /// </summary>
        [Description("检查dotnet FrameWork3.5 是否已安装")]
        private bool CheckDotNet20()
        {
            string keyPath = "";
            return RegistryHelper.CheckRegistry(keyPath);
        }

        [Description("检查OpenAL是否已安装")]
        private bool CheckOpenAl()
        {
            string keyPath = EnvironmentHelper.Is64BitOperatingSystem ? "" : "";
            return RegistryHelper.CheckRegistry(keyPath);
        }

        [Description("检查NVIDIA PhysX是否已安装")]
        private bool CheckNvidiaPhysx()
        {
            string keyPath = "";
            return RegistryHelper.CheckRegistry(keyPath);
        }

        [Description("检查Microsoft Visual C++ 2005 SP1 Redistributable Package (x86)")]
        private bool CheckVC2005Sp1()
        {
            string keyPath = "";
            return RegistryHelper.CheckRegistry(keyPath);
        }

        [Description("检查Microsoft Visual C++ 2008 SP1 Redistributable Package (x86)")]
        private bool CheckVC2008Sp1()
        {
            string keyPath = "";
            return RegistryHelper.CheckRegistry(keyPath);
        }

        [Description("检查Microsoft Visual C++ 2010 SP1 Redistributable Package (x86)")]
        private bool CheckVC2010Sp1()
        {
            string keyPath = "";
            return RegistryHelper.CheckRegistry(keyPath);
        }

        [Description("检查Visual C++ Redistributable for Visual Studio 2012 Update 4")]
        private bool CheckVC2012Update4()
        {
            string keyPath = EnvironmentHelper.Is64BitOperatingSystem ? "" : "";
            return RegistryHelper.CheckRegistry(keyPath);
        }

        [Description("检查Microsoft Visual C++ 2013 Redistributable Package (x86)")]
        private bool CheckVC2013()
        {
            // Either of the two keys being present counts as installed.
            string keyPath = "";
            if (RegistryHelper.CheckRegistry(keyPath))
            {
                return true;
            }
            string otherKeyPath = "";
            return RegistryHelper.CheckRegistry(otherKeyPath);
        }

        private bool CheckVC2015()
        {
            string keyPath = "";
            if (RegistryHelper.CheckRegistry(keyPath))
            {
                return true;
            }
            string otherKeyPath = "";
            return RegistryHelper.CheckRegistry(otherKeyPath);
        }

        [Description("检查Microsoft Visual Studio 2010 F# Runtime 2.0")]
        private bool CheckVC2010FSharp()
        {
            string keyPath = "";
            return RegistryHelper.CheckRegistry(keyPath);
        }

        /// <summary>
        /// Queues one download and returns the Downloader task id, or 0 when the URL is null or
        /// empty, in which case nothing is queued.
        /// </summary>
        private int DownloadDriver(string fileName, string downloadUrl)
        {
            int taskId = 0;
            if (!string.IsNullOrEmpty(downloadUrl))
            {
                if (!Directory.Exists(DriverDownloadPath))
                {
                    Directory.CreateDirectory(DriverDownloadPath);
                }
                if (File.Exists(DriverDownloadPath))
                {
                    return 1;
                }
                // The downloader is initialised only when IsXLInit is not 1, so a later call
                // reuses the earlier initialisation.
                if (Downloader.IsXLInit != 1)
                {
                    Downloader.WXL_Init();
                }
                string localFile = string.Format(@"{0}\{1}", DriverDownloadPath, fileName);
                // Removes any earlier or partial file, so a retry from CheckDownloadProgress
                // writes the file from the start.
                if (File.Exists(localFile))
                {
                    File.Delete(localFile);
                }
                string address = MainHelper.GetFileAddress(downloadUrl);
                // CheckDownloadProgress flips IsEnableBackLink on each retry, so successive
                // retries switch between the plain address and the back link.
                if (StringHelper.IsEnableBackLink)
                {
                    address = StringHelper.GetBackLink(address);
                }
                taskId = Downloader.WXL_CreateNormalTask(address, DriverDownloadPath, fileName);
                Downloader.WXL_TaskStart(taskId);
            }
            return taskId;
        }

        [Description("删除正在下载中的文件")]
        private void DeleteDownlodTmpFile(DriverInstallModel task)
        {
            // Does nothing for finished or installed tasks, so a completed file is never deleted.
            // Otherwise it pauses the task, then removes both the downloader's temp file and the
            // local file.
            try
            {
                if (task.DownloadPercent == 1 || task.IsInstalled)
                {
                    return;
                }
                Downloader.WXL_TaskPause(task.DownloadTask);
                Downloader.WXL_DelTempFile(task.DownloadUrl, DriverDownloadPath, task.FileName);
                string localFile = string.Format(@"{0}\{1}", DriverDownloadPath, task.FileName);
                if (File.Exists(localFile))
                {
                    File.Delete(localFile);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
            }
        }

        [Description("监控下载进度")]
        private Tuple<bool, float> CheckDownloadProgress(DriverInstallModel task)
        {
            try
            {
                if (task.DownloadPercent == 1)
                {
                    return Tuple.Create(true, 1f);
                }
                // A task that was never queued reports 0 without querying the downloader.
                if (task.DownloadTask == 0)
                {
                    return Tuple.Create(true, 0f);
                }

                long fileSize = 0;
                long receivedSize = 0;
                float percent = 0;
                int speed = 0;
                int status = 0;
                int failCode = 0;
                Downloader.WXL_QueryTaskInfo(task.DownloadTask, ref status, ref failCode, ref fileSize,
                    ref receivedSize, ref percent, ref speed);

                // A task counts as stalled when the back link is not in use, fewer than 51200
                // bytes of the file size are known, there is no progress and no speed, and
                // _timeCount has reached 10. In that case it is forced into the status 1 retry;
                // any other state resets the shared counter.
                if (!StringHelper.IsEnableBackLink && fileSize < 51200 && percent == 0 && speed == 0 &&
                    _timeCount >= 10)
                {
                    status = 1;
                    // The retry below (status 1) switches to the back link.
                }
                else
                {
                    _timeCount = 0;
                }

                // After MaxDownloadFailCnt restarts the task is dropped. It is marked failed and
                // reports -1, which DisplayDownloadAndInstall shows as installfail.
                if (task.DownloadFailCnt >= DownloadDriverTask.MaxDownloadFailCnt)
                {
                    DeleteDownlodTmpFile(task);
                    task.IsInstallSuccess = false;
                    return Tuple.Create(false, -1f);
                }
                // The cast truncates, so 0.99 becomes 0 and is not yet done; only a full 1.0
                // counts as complete.
                if ((int)percent == 1)
                {
                    return Tuple.Create(true, percent);
                }
                // Status 1, whether reported by the downloader or forced above, flips the back
                // link and rebuilds the task.
                if (status == 1)
                {
                    StringHelper.IsEnableBackLink = !StringHelper.IsEnableBackLink;
                    Downloader.WXL_TaskPause(task.DownloadTask);
                    int deleted = Downloader.WXL_DelTempFile(task.DownloadUrl, DriverDownloadPath, task.FileName);
                    // The task is recreated, and the fail count raised, only when the temp file
                    // was removed; otherwise the next tick queries the old task again.
                    if (deleted == 1)
                    {
                        task.DownloadTask = DownloadDriver(task.FileName, task.DownloadUrl);
                        task.DownloadFailCnt += 1;
                    }
                }
                else if (status == 2)
                {
                    // For status 2 the existing task is started again rather than recreated.
                    Downloader.WXL_TaskStart(task.DownloadTask);
                }
                return Tuple.Create(true, percent);
            }
            catch (Exception ex)
            {
                // Any error ends the task as failed, in the same way as reaching the retry limit.
                DeleteDownlodTmpFile(task);
                task.IsInstallSuccess = false;
                LogHelper.Error(ex, "");
                return Tuple.Create(false, -1f);
            }
        }

        [Description("判断某一个软件是否安装")]
        private bool IsDriverInstalled(string driverName)
        {
            if (driverName == EnumDriverSoft.OpenGL.ToString())
            {
                return CheckOpenAl();
            }
            if (driverName == EnumDriverSoft.net35.ToString())
            {
                return CheckDotNet35();
            }
            if (driverName == EnumDriverSoft.phy.ToString())
            {
                return CheckNvidiaPhysx();
            }
            if (driverName == EnumDriverSoft.xna31.ToString())
            {
                return checkXna31();
            }
            if (driverName == EnumDriverSoft.xna40.ToString())
            {
                return checkXna40();
            }
            if (driverName == EnumDriverSoft.vc2005sp1.ToString())
            {
                return CheckVC2005Sp1();
            }
            if (driverName == EnumDriverSoft.vc2008sp1.ToString())
            {
                return CheckVC2008Sp1();
            }
            if (driverName == EnumDriverSoft.vc2010sp1.ToString())
            {
                return CheckVC2010Sp1();
            }
            if (driverName == EnumDriverSoft.vc2012update4.ToString())
            {
                return CheckVC2012Update4();
            }
            if (driverName == EnumDriverSoft.vs2010fruntime.ToString())
            {
                return CheckVC2010FSharp();
            }
            if (driverName == EnumDriverSoft.vc2013.ToString())
            {
                return CheckVC2013();
            }
            if (driverName == EnumDriverSoft.vc2015.ToString())
            {
                return CheckVC2015();
            }
            if (driverName == EnumDriverSoft.dx.ToString())
            {
                return CheckDirectX11();
            }
            return false;
        }

        /// <summary>
        /// Launches the installer that matches the task name and stores its process id. A name that
        /// matches no branch leaves IntallProcessId unchanged.
        /// </summary>
        private void MakeDriverInstall(DriverInstallModel driverTask)
        {
            if (driverTask.DriverName == EnumDriverSoft.xna31.ToString())
            {
                driverTask.IntallProcessId = SlientInstallMsi(driverTask.FileName);
            }
            else if (driverTask.DriverName == EnumDriverSoft.xna40.ToString())
            {
                driverTask.IntallProcessId = SlientInstallMsi(driverTask.FileName);
            }
            else if (driverTask.DriverName == EnumDriverSoft.OpenGL.ToString())
            {
                driverTask.IntallProcessId = SlientInstallExec(driverTask.FileName);
            }
            else if (driverTask.DriverName == EnumDriverSoft.net35.ToString() || driverTask.DriverName == "")
            {
                driverTask.IntallProcessId = InstallDotNetFramework(driverTask.FileName);
            }
            else if (driverTask.DriverName == EnumDriverSoft.phy.ToString())
            {
                driverTask.IntallProcessId = SlientInstallMsi(driverTask.FileName);
            }
            else if (driverTask.DriverName == EnumDriverSoft.vc2005sp1.ToString())
            {
                driverTask.IntallProcessId = InstallVc2005Sp1(driverTask.FileName);
            }
            else if (driverTask.DriverName == EnumDriverSoft.vc2008sp1.ToString())
            {
                driverTask.IntallProcessId = SlientInstallWindowsUpdate(driverTask.FileName);
            }
            else if (driverTask.DriverName == EnumDriverSoft.vc2010sp1.ToString()
                     || driverTask.DriverName == EnumDriverSoft.vc2012update4.ToString()
                     || driverTask.DriverName == EnumDriverSoft.vs2010fruntime.ToString()
                     || driverTask.DriverName == EnumDriverSoft.vc2013.ToString()
                     || driverTask.DriverName == EnumDriverSoft.vc2015.ToString())
            {
                driverTask.IntallProcessId = SlientInstallWindowsSp(driverTask.FileName);
            }
            else if (driverTask.DriverName == EnumDriverSoft.dx.ToString())
            {
                driverTask.IntallProcessId = InstallDirectX(driverTask.FileName);
            }
        }

        [Description("检查某软件的安装进程是否存在")]
        private bool IsDriverInstallProcessExistsById(DriverInstallModel driverTask)
        {
            // 0 means no process was ever recorded, for example when ExcuteCommand failed, so it
            // counts as not running.
            if (driverTask.IntallProcessId == 0)
            {
                return false;
            }
            return ProcessHelper.IsProcessExistsById(driverTask.IntallProcessId);
        }

        [Description("检测安装状态，若正在安装进程没有，那么重启安装")]
        private void CheckInstall(DriverInstallModel driverTask)
        {
            try
            {
                driverTask.IsInstalled = IsDriverInstalled(driverTask.DriverName);
                if (driverTask.IsInstalled)
                {
                    // Clearing IsInstalling lets DisplayDownloadAndInstall start the next task's
                    // installer on a later tick.
                    driverTask.IsInstalling = false;
                    driverTask.IsInstallSuccess = driverTask.IsInstalled;
                    return;
                }
                bool processExists = IsDriverInstallProcessExistsById(driverTask);
                if (!processExists)
                {
                    if (driverTask.InstallFailCnt >= DownloadDriverTask.MaxInstallFailCnt)
                    {
                        // Failed and not installing: the row shows installfail and the remaining
                        // tasks can proceed.
                        driverTask.IsInstallSuccess = false;
                        driverTask.IsInstalling = false;
                        return;
                    }
                    driverTask.IsInstalled = IsDriverInstalled(driverTask.DriverName);
                    MakeDriverInstall(driverTask);
                    driverTask.InstallFailCnt += 1;
                }
            }
            catch (Exception ex)
            {
                driverTask.IsInstallSuccess = false;
                driverTask.IsInstalling = false;
                LogHelper.Error(ex, "");
            }
        }

        /// <summary>
        /// 确定操作系统类型
        /// </summary>
        [Description("判断Windows版本是否是xp后续版本如win7,win8")]
        public EnumOsWinVersion GetOsVersion()
        {
            Version ver = Environment.OSVersion.Version;
            switch (ver.Major)
            {
                case 5:
                    if (ver.Minor == 0)
                    {
                        //5.0
                        return EnumOsWinVersion.Windows2000;
                    }
                    else if (ver.Minor == 1)
                    {
                        //5.1
                        return EnumOsWinVersion.WindowsXp;
                    }
                    else if (ver.Minor == 2)
                    {
                        //5.2
                        return EnumOsWinVersion.Windows2003;
                    }
                    break;
                case 6:
                    if (ver.Minor == 0)
                    {
                        //6.0
                        return EnumOsWinVersion.WindowsVista;
                    }
                    else if (ver.Minor == 1)
                    {
                        //6.1
                        return EnumOsWinVersion.Windows7;
                    }
                    else if (ver.Minor == 2)
                    {
                        //6.2
                        return EnumOsWinVersion.Windows8;
                    }
                    break;
            }
            return EnumOsWinVersion.Windows4;
        }

        /// <summary>
        /// 获取win32执行路径
        /// </summary>
        /// <returns></returns>
        [Description("获取win32执行路径")]
        private string GetSystem32Directory()
        {
            // On a 64-bit OS, Sysnative lets a 32-bit process reach the native System32 instead of
            // the redirected folder.
            string windirPath = EnvironmentHelper.Is64BitOperatingSystem
                ? Path.Combine(Environment.ExpandEnvironmentVariables("%WinDir%"), "Sysnative")
                : Path.Combine(Environment.ExpandEnvironmentVariables("%WinDir%"), "System32");
            return windirPath;
        }
        #endregion

        #endregion

        /// <summary>
        /// The numbers do not follow release order (WindowsVista is 6, after Windows8 at 5), so
        /// values should be compared for equality, not with &lt; or &gt;.
        /// </summary>
        public enum EnumOsWinVersion
        {
            Windows4 = 0,
            Windows2000 = 1,
            WindowsXp = 2,
            Windows2003 = 3,
            Windows7 = 4,
            Windows8 = 5,
            WindowsVista = 6
        }
    }
}
