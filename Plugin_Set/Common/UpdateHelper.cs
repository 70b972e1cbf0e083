/*
 * Checks a platform update record against the version of plmain.exe and, when the server's version
 * is newer, starts downloading the package into the Upgrade folder, shows a full-screen update
 * dialog and starts a one-second timer. Each tick polls the download task, restarts it in some
 * states, and once the task is gone or reaches state 4 compares the zip's MD5 with the expected
 * code. On a mismatch it deletes the zip, switches link, asks the service again and re-downloads,
 * up to four times. CheckUpdate, DownloadUpdatePackage and the tick handler share the static
 * fields, so CheckUpdate must set _md5Code and ServerVersion before the tick checks mean anything.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Plugin_Set.Model;
using Plugin_Set.Service;
using Plugin_Set.UpdateDialog;
using SystemCommon;
using SystemCommon.SysControl;
using SystemDownLoad;
using SystemUtility;
using Version = System.Version;

// ReSharper disable once CheckNamespace
namespace Plugin_Set.Common
{
    public class UpdateHelper
    {
        private static WindowUpdateDownload _progressWindow;
        private static DispatcherTimer _updateTimer;
        /// <summary>
        /// Holds -1 whenever no download task is active: DownloadUpdatePackage returns -1 when it
        /// starts nothing, and the stall check sets it back to -1.
        /// </summary>
        private static int _hTask = -1;
        /// <summary>
        /// Only ever increases, so at most four retries (counts 0 to 3) happen in one process run.
        /// </summary>
        private static int _tryCount = 0;
        private static string _updateFlag = ""; //更新标识 0(强制更新),1(不更新),2(可选更新)
        private static string _md5Code = ""; //md5
        /// <summary>
        /// Counts ticks without download progress, capped at 10. It is reset when progress is seen
        /// or when a primary-link download starts.
        /// </summary>
        private static int _timeCount = 0;
        private static string _url = "";
        private static string _updatePackageRar = "";//升级包
        private static string _path = "";//升级包存储路径
        //最新的版本号
        public static string ServerVersion = "";
        //当前应用程序的版本
        public static string ApplicationVersion = "";


        [MethodImpl(MethodImplOptions.NoInlining)]
        static UpdateHelper()
        {
            _updateTimer = new DispatcherTimer();
            _updateTimer.Interval = new TimeSpan(0, 0, 1);
            _updateTimer.Tick += updateTimer_Tick;

            // The field initializer has already set ApplicationVersion to "", so this branch
            // always runs and the version is read as soon as the class is first used.
            if (string.IsNullOrEmpty(ApplicationVersion))
            {
                Init();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void updateTimer_Tick(object sender, EventArgs e)
        {
            long nCurrentSize = 0;
            long nTotalSize = 0;
            float percent = 0;
            int nSpeed = 0;
            int nState = 0;
            int nCreateRet = 0;

            // Because of the cap, the stall test below becomes true after ten ticks with no
            // progress, about ten seconds at a one-second interval.
            if (_timeCount < 10)
            {
                _timeCount++;
            }
            if (_hTask != -1)
            {
                Downloader.WXL_QueryTaskInfo(_hTask, ref nState, ref nCreateRet, ref nCurrentSize, ref nTotalSize, ref percent, ref nSpeed);
                // A stalled primary-link download is dropped and its temp file deleted. Setting
                // _hTask to -1 sends this same tick into the MD5 check and retry path below.
                if (nCurrentSize == 0 && nSpeed == 0 && percent == 0 && _timeCount >= 10 && !StringHelper.IsEnableBackLink)
                {
                    Downloader.WXL_TaskPause(_hTask);
                    Downloader.WXL_DelTempFile(_url, _path, _updatePackageRar);
                    _hTask = -1;
                    // The retry below (_hTask -1) switches to the back link.
                }
                else
                {
                    // Any sign of progress, or a back-link download, restarts the stall count.
                    _timeCount = 0;
                }
            }
            // The path must match _path + _updatePackageRar as built by DownloadUpdatePackage for
            // the same ServerVersion.
            string file = CommonBaseHelper.AppDirectory + @"\Upgrade\" + "plpg@123qwe!" + ServerVersion + ".zip";

            // nState stays 0 when no task was queried, so this branch covers both "no task" and
            // "task reached state 4".
            if (_hTask == -1 || nState == 4)
            {
                // A matching checksum ends polling. _hTask keeps its value for the progress
                // window.
                if (MD5Helper.GetFileMd5Code(file) == _md5Code)
                {
                    //文件下载成功
                    _updateTimer.Stop();
                    return;
                }
                else
                {
                    try
                    {
                        // Errors are ignored so that a missing or locked file still lets the retry
                        // go ahead.
                        File.Delete(file);
                    }
                    catch
                    {
                    }
                    if (_tryCount < 4)
                    {
                        // Flipping on each retry alternates links. For example, starting from
                        // false, the four retries use true, false, true, false.
                        StringHelper.IsEnableBackLink = !StringHelper.IsEnableBackLink;

                        var model = ServiceUpdate.CheckPlatformUpdate();
                        //文件下载出错,重新下载
                        if (model.rtn != "-1" && string.IsNullOrEmpty(model.ErrorMsg))
                        {
                            // The zip was just deleted, so DownloadUpdatePackage creates a new
                            // task unless the resolved address is empty.
                            _hTask = DownloadUpdatePackage(model.info.p[0]);
                        }
                        // Counts the attempt even when the service reply was an error and nothing
                        // was downloaded.
                        _tryCount++;
                    }
                }
            }
            else
            {
                // In states 2, 5 and 6 the task is started again. Other states are left alone.
                switch (nState)
                {
                    case 2:
                    case 5:
                    case 6:
                        Downloader.WXL_TaskStart(_hTask);
                        break;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Init()
        {
            // A relative path, so it resolves against the process's working directory. The
            // FileVersion string is later parsed by Version.
            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo("plmain.exe");
            ApplicationVersion = versionInfo.FileVersion;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int CheckUpdate(ModelPlatformUpdate model)
        {
            // An rtn of "-1" returns -1 without any message. An ErrorMsg alerts the user and then
            // also falls through to return -1.
            if (model.rtn != "-1")
            {
                if (!string.IsNullOrEmpty(model.ErrorMsg))
                {
                    LogHelper.Error("连接国网省公司数据失败，请检查网络后再启动程序。");
                    DialogHelper.Alert("连接国网省公司数据失败，请检查网络后再启动程序。", null);
                }
                else
                {
                    _updateFlag = model.info.p[0].qzsjbj;
                    _md5Code = model.info.p[0].yymd5;
                    string serverV = model.info.p[0].yybbh;
                    // Only the first item p[0] is used. Version throws on a malformed string.
                    Version serverVersion = new Version(serverV);
                    Version applicationVersion = new Version(ApplicationVersion);
                    if (serverVersion > applicationVersion)
                    {
                        // Repeated calls for the same server version do not start a second
                        // download, but the timer and dialog still appear.
                        if (ServerVersion != serverV)
                        {
                            ServerVersion = model.info.p[0].yybbh;
                            _hTask = DownloadUpdatePackage(model.info.p[0]);
                        }
                        _updateTimer.Start();
                        ModalDialog d = new ModalDialog(true, false, true);
                        d.PressA += new EventHandler<EventArgs>(
                            delegate(object sender, EventArgs e) 
                            {
                                d.Close();
                                // With no task, for example because the package was already on
                                // disk and DownloadUpdatePackage returned -1, the main window is
                                // closed and plmainUpgrade.exe is launched from the application
                                // directory.
                                if (_hTask != -1)
                                {
                                    _progressWindow = new WindowUpdateDownload(_hTask, model.info.p[0]);
                                    _progressWindow.ShowFullScreenDialog();
                                }
                                else if (_hTask == -1)
                                {
                                    Application.Current.MainWindow.Close();
                                    ProcessHelper.StartProcess(@"plmainUpgrade.exe", CommonBaseHelper.AppDirectory);
                                }
                                //记录升级了平台
                                ActiveRecordsHelper.RecordPlatformActiveInfo(ActiveRecordsHelper.PlatformActiveType.Upgrade, MainHelper.MainServerURL, ServerVersion);
                            });
                        UserControlUpdate _theUpdateForm = new UserControlUpdate(ApplicationVersion, ServerVersion);
                        // Button A goes through KeyClick(Key.A) so that it raises the same PressA
                        // handler as the keyboard.
                        _theUpdateForm.btnA.Click += new RoutedEventHandler((object sender, RoutedEventArgs e) => { d.KeyClick(Key.A); });
                        d.PreviewKeyDown += new KeyEventHandler(
                            delegate(object oo, KeyEventArgs ee)
                            {
                                if (ee.Key == Key.B || ee.Key == Key.Escape)
                                {
                                    // B and Escape are swallowed only for the forced flag "0", so
                                    // a forced update cannot be dismissed. Other flags let the
                                    // dialog handle those keys.
                                    if (_updateFlag == "0")
                                    {
                                        ee.Handled = true;
                                    }
                                }
                            }
                        );
                        d.Content = _theUpdateForm;
                        d.ShowFullScreenDialog();
                    }
                    else
                    {
                        //如果已经是最新版，记录当前版本到ServerVersion
                        ServerVersion = serverV;
                        //服务器端的升级包
                        try
                        {
                            // When already up to date, every file left in Upgrade is removed.
                            // Failures are logged, not thrown.
                            string path =  SystemCommon.CommonBaseHelper.AppDirectory + @"\Upgrade";
                            if (Directory.Exists(path))
                            {
                                string[] fileList = Directory.GetFiles(path);
                                if (fileList.Length > 0)
                                {
                                    foreach (string item in fileList)
                                    { 
                                        File.Delete(item); 
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error(ex, "");
                        }
                    }
                    // Both branches return the flag parsed as an integer, e.g. "2" gives 2. A
                    // non-numeric flag makes Convert throw.
                    return Convert.ToInt32(_updateFlag);
                }
            }
            return -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int DownloadUpdatePackage(ModelPlatformUpdateItem model)
        {
            // The back link has no stall detection, so the counter is only reset for the primary
            // link.
            if (!StringHelper.IsEnableBackLink)
            {
                _timeCount = 0;
            }

            _updatePackageRar = "plpg@123qwe!" + model.yybbh + ".zip";
            _path = SystemCommon.CommonBaseHelper.AppDirectory + @"\Upgrade\";
            if (!Directory.Exists(_path))
            {
                Directory.CreateDirectory(_path);
            }
            // If the package already exists, nothing is downloaded and -1 is returned. The timer
            // then checks that file's MD5.
            if (!File.Exists(_path + _updatePackageRar))
            {
                if (Directory.Exists(_path))
                {
                    string[] fileList = Directory.GetFiles(_path);
                    if (fileList.Length > 0)
                    {
                        foreach (var item in fileList)
                        {
                            // These deletions run on background tasks that are not awaited, so
                            // they may still be running when the download starts. Their errors are
                            // ignored.
                            Task.Factory.StartNew(delegate(){
                                try
                                {
                                    File.Delete(item);
                                }
                                catch (Exception)
                                {
                                }
                            });
                        }
                    }
                }

                // Initializes the downloader only if it has not been initialized yet.
                if (Downloader.IsXLInit != 1)
                {
                    Downloader.WXL_Init();
                }
                // An empty resolved address returns -1, which the caller and the timer treat as
                // "no task".
                _url = MainHelper.GetFileAddress(model.xzdz);
                if (!string.IsNullOrEmpty(_url))
                {
                    if (StringHelper.IsEnableBackLink)
                    {
                        // Rewrites the address to its back link when the timer has switched links.
                        _url = StringHelper.GetBackLink(_url);
                    }
                    int hTask = Downloader.WXL_CreateNormalTask(_url, _path, _updatePackageRar);
                    Downloader.WXL_TaskStart(hTask);
                    return hTask;
                }
                else
                {
                    return -1;
                }
            }
            return -1;
        }
    }
}
