/*
 * Downloads an application package into its own folder under the Application directory, checks it
 * against an expected MD5, and then either extracts and records it or marks an installed app for
 * update and restarts. The constructor copies the item's fields, clears leftover .dsy files,
 * starts the download through Downloader and starts a one-second DispatcherTimer. Each timer_Tick
 * polls the task, retries through DownloadAppPackage on failure or checksum mismatch, and switches
 * to extraction once _downloadCompleted is set. Extraction runs on a background task that sends UI
 * work through the Dispatcher, records the AppInfo in AppUtils.AppList and AppDAL, and closes the
 * window, while cancelTask stops the timer and removes partial files.
 */
using AndroidCommon.DuOS;
using Plugin_ApplicationPlatform.Common;
using Plugin_ApplicationPlatform.Model;
using SystemCommon;
using SystemCommon.SysControl;
using SystemCommon.SysModel;
using SystemData.Model;
using SystemDownLoad;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using SevenZip;
using System.IO;
using System.Threading.Tasks;
using SystemUtility;
using System.Threading;

namespace Plugin_ApplicationPlatform
{
    /// <summary>
    ///     WindowApplicationDownload.xaml 的交互逻辑
    /// </summary>
    public partial class WindowApplicationDownload : WindowBase
    {
        #region private variables

        /// <summary>
        /// Handle from Downloader.WXL_CreateNormalTask. It stays -1 when no task was created (empty
        /// URL, or the package was already complete), and timer_Tick then does no polling.
        /// </summary>
        private int _hTask = -1;
        private string _path = "";
        private string _appPackageRar = "";
        private string _xmlPath = "";
        private string _md5 = "";
        /// <summary>
        /// Set when the package is complete and verified. It moves timer_Tick from polling the
        /// download to the extraction branch.
        /// </summary>
        private bool _downloadCompleted;
        /// <summary>
        /// Makes the extraction branch start once. The next tick sees it set and stops the timer.
        /// </summary>
        private bool _unzipStarted;
        /// <summary>
        /// Counts re-downloads after an MD5 mismatch. Four are allowed before the error alert.
        /// </summary>
        private int _tryCount;
        private string _appKey = "";
        private string _appName = "";
        private string _downloadUrl = "";
        private string _id = "";
        private string _version = "";
        private string _startUpImage = "";
        private List<AppInfo> _appInfos = new List<AppInfo>();
        private Action _updateStatus;
        private Action _focusViewAction;
        private DispatcherTimer _timer;
        /// <summary>
        /// Counts retries after task state 1. At five, each tick only shows the timeout message.
        /// </summary>
        private int _failCount;
        /// <summary>
        /// The resolved URL actually passed to the downloader. WXL_DelTempFile needs the same value
        /// to find the temp file, and it is stored as the app's DownloadUrl.
        /// </summary>
        private string _url = "";
        /// <summary>
        /// Ticks without progress, capped at 10 in timer_Tick. Ten is the stall threshold.
        /// </summary>
        private int _timeCount;
        private string _developer = "";
        private string _wallPaper = "";
        private string _poster = "";
        private string _pic1 = "";
        private string _pic2 = "";
        private string _pic3 = "";
        private string _size = "";
        private string _info = "";

        #endregion

        #region public members

        #endregion

        #region events

        #endregion

        #region private methods

        /// <summary>
        /// Accepts only paths strictly inside the Application folder. The root is given exactly one
        /// trailing separator, so a sibling such as ".../Application2/x" fails the prefix test, and
        /// the length test rejects the root itself. Example: ".../Application/abc/" passes, while
        /// ".../Application/../x" resolves outside the root and fails.
        /// </summary>
        private static bool IsUnderApplicationFolder(string path)
        {
            try
            {
                var root = Path.GetFullPath(CommonBaseHelper.AppDirectory + "/Application/")
                    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                var full = Path.GetFullPath(path);
                return full.Length > root.Length && full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // GetFullPath throws on malformed paths, and any such path counts as outside.
                return false;
            }
        }

        /// <summary>
        /// Returns -1 and does nothing when the URL is empty. Returns -1 with _downloadCompleted
        /// set when the package on disk already passes IsFileCompleted, so the next tick goes
        /// straight to extraction. Otherwise it returns the handle of a started task.
        /// </summary>
        private int DownloadAppPackage(string appKey, string downloadUrl)
        {
            // With the back link on, the stall check in timer_Tick cannot fire, so the count is
            // reset here only when it is off.
            if (!StringHelper.IsEnableBackLink)
            {
                _timeCount = 0;
            }
            var hTask = -1;
            if (!string.IsNullOrEmpty(downloadUrl))
            {
                if (!Directory.Exists(_path))
                {
                    Directory.CreateDirectory(_path);
                }
                // A complete file with the right MD5 is reused, and no task is created.
                if (!Downloader.IsFileCompleted(_path + _appPackageRar, 50, _md5))
                {
                    // The downloader library is initialised on first use only.
                    if (Downloader.IsXLInit != 1)
                        Downloader.WXL_Init();
                    if (StringHelper.IsStringUrl(downloadUrl))
                    {
                        _url = downloadUrl;
                    }
                    else
                    {
                        // A value that is not a URL is resolved by MainHelper.GetRealFilePath
                        // before downloading.
                        _url = MainHelper.GetRealFilePath(downloadUrl);
                    }
                    if (StringHelper.IsEnableBackLink)
                    {
                        // The back link rewrite is applied after resolution, so it covers both URL
                        // and path forms.
                        _url = StringHelper.GetBackLink(_url);
                    }
                    // The task writes into _path under the name _appPackageRar, which is where
                    // IsFileCompleted, the MD5 check and extraction look.
                    hTask = Downloader.WXL_CreateNormalTask(_url, _path, _appPackageRar);
                    Downloader.WXL_TaskStart(hTask);
                    return hTask;
                }
                _downloadCompleted = true;
            }
            return hTask;
        }

        #endregion

        #region protected methods

        #endregion

        #region public override methods

        #endregion

        public WindowApplicationDownload(ModelApplicationDetailItem item, Action action = null, string imagePath = null, Action focus = null)
        {
            InitializeComponent();

            // A null item leaves the window without a download or timer.
            if (item != null)
            {
                _failCount = 0;
                _downloadCompleted = false;
                _unzipStarted = false;
                // Both the package name and the folder come from item.yymkjc, so that value
                // decides where files are written and deleted.
                _appPackageRar = item.yymkjc + Constant.ApplicationPackageExt;
                _path = CommonBaseHelper.AppDirectory + "/Application/" + item.yymkjc + "/";
                _xmlPath = _path + MainHelper.ConfigFileName;
                // If the folder or package path resolves outside the Application folder, the
                // constructor stops here, before any field used by the download is set and before
                // the timer exists.
                if (!IsUnderApplicationFolder(_path) || !IsUnderApplicationFolder(_path + _appPackageRar))
                {
                    return;
                }
                _md5 = item.yymd5;
                _appKey = item.yymkjc;
                _appName = item.yymkmc;
                _downloadUrl = item.yydz;
                _version = item.yybbh;
                _updateStatus = action;
                _id = item.yymkid;
                _startUpImage = imagePath;
                _focusViewAction = focus;
                _timeCount = 0;
                _developer = item.yykfzjs;
                _wallPaper = item.cpqzxdml;
                _poster = item.cphbxdml;
                _pic1 = item.cpjtxltml1;
                _pic2 = item.cpjtxltml2;
                _pic3 = item.cpjtxltml3;
                _size = item.yymkdx.ToString();
                _info = item.yyjs;
                // Old .dsy files are removed first, so that any .dsy found after extraction comes
                // from this package. Failures are only logged, and the download still starts.
                var files = new string[] { };
                try
                {
                    if (Directory.Exists(_path))
                    {
                        files = Directory.GetFiles(_path, "*.dsy");
                        if (files.Length > 0)
                        {
                            for (var i = 0; i < files.Length; i++)
                            {
                                File.Delete(files[i]);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex, "");
                }
                _hTask = DownloadAppPackage(item.yymkjc, item.yydz);
                // A DispatcherTimer ticks on the UI thread, so timer_Tick can update controls
                // directly.
                _timer = new DispatcherTimer();
                _timer.Interval = new TimeSpan(0, 0, 1);
                _timer.Tick += new EventHandler(timer_Tick);
                _timer.Start();
            }
        }

        #region methods

        private void timer_Tick(object sender, EventArgs e)
        {
            // _timeCount saturates at 10 and stays there until progress or DownloadAppPackage
            // resets it.
            if (_timeCount < 10)
            {
                _timeCount++;
            }
            if (!_downloadCompleted)
            {
                // With no task handle and the download incomplete, ticks do nothing.
                if (_hTask != -1)
                {
                    // The timer keeps running after five failures, but every tick stops here.
                    if (_failCount >= 5)
                    {
                        statusText.Text = "下载应用超时，请检查网络后再尝试！";
                        return;
                    }
                    Int64 totalSize = 0;
                    Int64 dowSize = 0;
                    float percent = 0;
                    int speed = 0;

                    int iTaskState = 0;
                    int iTaskErrorID = 0;

                    Downloader.WXL_QueryTaskInfo(_hTask, ref iTaskState, ref iTaskErrorID, ref totalSize, ref dowSize,
                        ref percent, ref speed);
                    // This is stall detection. Ten consecutive ticks with no size, speed or
                    // progress, while the back link is off, are treated as a failure (state 1),
                    // and the back link is switched on for the retry. Any sign of progress, or the
                    // back link on, resets the count.
                    if (totalSize == 0 && speed == 0 && percent == 0 && _timeCount >= 10 && !StringHelper.IsEnableBackLink)
                    {
                        iTaskState = 1;
                        StringHelper.IsEnableBackLink = !StringHelper.IsEnableBackLink;
                    }
                    else if (totalSize != 0 || speed != 0 || percent != 0 || StringHelper.IsEnableBackLink)
                    {
                        _timeCount = 0;
                    }
                    // percent is a fraction. For example, 0.423 sets the bar to 42.3, and the
                    // {0:P1} text shows 42.3 % in the current culture's format.
                    progressBar.Value = percent * 100;
                    downloadPercent.Text = string.Format("{0:P1}", percent);
                    // State 1 is a failure, either reported by the downloader or forced by the
                    // stall check. A retry is started only when the temp file is deleted (result
                    // 1). Otherwise the next tick queries the paused task again.
                    if (iTaskState == 1)
                    {
                        if (_failCount < 5)
                        {
                            Downloader.WXL_TaskPause(_hTask);
                            var deleteResult = Downloader.WXL_DelTempFile(_url, _path, _appPackageRar);
                            if (deleteResult == 1)
                            {
                                StringHelper.IsEnableBackLink = true;
                                _failCount = _failCount + 1;
                                statusText.Text = "下载异常！异常：" + _failCount;
                                // The retry replaces the handle, and the back link is now on for
                                // it.
                                _hTask = DownloadAppPackage(_appKey, _downloadUrl);
                                return;
                            }
                        }
                    }
                    else if (iTaskState == 2)
                    {
                        Downloader.WXL_TaskStart(_hTask);
                        return;
                    }
                    else if (iTaskState == 3)
                    {
                        statusText.Text = "暂停下载";
                        return;
                    }
                    else if (iTaskState == 4)
                    {
                        // State 4 is finished. The file must match the expected MD5 before
                        // extraction.
                        if (MD5Helper.GetFileMd5Code(_path + _appPackageRar) == _md5)
                        {
                            _downloadCompleted = true;
                            return;
                        }
                        else
                        {
                            // On a mismatch the file is deleted and downloaded again over the back
                            // link. Because _tryCount runs 0 to 3 here, there are four
                            // re-downloads, and the fifth mismatch stops the timer.
                            if (_tryCount < 4)
                            {
                                try
                                {
                                    StringHelper.IsEnableBackLink = true;
                                    File.Delete(_path + _appPackageRar);
                                }
                                catch
                                { 
                                }
                                _hTask = DownloadAppPackage(_appKey, _downloadUrl);
                                _tryCount++;
                                return;
                            }
                            else
                            {
                                _timer.Stop();
                                // cancelTask is passed to the alert, so the same cleanup as a user
                                // cancel is tied to it.
                                DialogHelper.Alert("下载异常，请稍候重试！", "提示", cancelTask);
                            }
                        }
                    }
                }
            }
            else
            {
                if (!_unzipStarted)
                {
                    statusText.Text = "正在解压应用...";
                    progressBar.Value = 0;
                    downloadPercent.Text = "0.0%";
                    // SevenZipUtils is created per extraction, and its progress handler is
                    // attached to this instance only.
                    var sevenZip = new SevenZipUtils();
                    var currentModel =
                        AppUtils.AppList.Where(
                            x => x.AppKey == _appKey).
                            FirstOrDefault();
                    var fileName=string.Empty;
                    // CheckArchiveType reports the package type and, through fileName, the name
                    // stored as FileName in the AppInfo.
                    var packageType = sevenZip.CheckArchiveType(_path + _appPackageRar, _path, out fileName);
                    // APK packages and keys not yet in AppList are extracted now. An app already
                    // present with a non-APK package goes to the update branch below.
                    if (packageType== PackageType.Apk||currentModel==null)
                    {
                        if (packageType == PackageType.Apk)
                        {
                            // APK packages need the DuOS environment. Without it the window closes
                            // without extracting.
                            if (!DuOSApi.HasInstallDuOS())
                            {
                                _timer.Stop();
                                DialogHelper.Alert("设备未安装云桌面环境，无法打开此类型文件！", null);
                                Close();
                                if (_focusViewAction != null)
                                {
                                    _focusViewAction.Invoke();
                                }
                                return;
                            }
                        }
                        // ExtractProcessing is raised off the UI thread, so controls are set
                        // through Dispatcher.Invoke. PercentDone is already 0 to 100, unlike the
                        // download fraction.
                        sevenZip.ExtractProcessing += new EventHandler<FileInfoEventArgs>((oo, ee) =>
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                progressBar.Value = ee.PercentDone;
                                downloadPercent.Text = "正在解压...(" + ee.PercentDone + "%)";
                            }));
                        });
                        // Set before the task starts, so the next tick stops the timer instead of
                        // extracting again.
                        _unzipStarted = true;
                        Task.Factory.StartNew(() =>
                        {
                             var unzipResult = false;
                             // Themes are unpacked into Data/Plugins/<key>, where Global.SetTheme
                             // and MainHelper.GoToAppPage find <key>.xml.
                             if (packageType != PackageType.Theme)
                             {
                                 unzipResult = sevenZip.ExtractFiles(_path + _appPackageRar, _path);
                             }
                             else
                             {
                                 unzipResult = sevenZip.ExtractFiles(_path + _appPackageRar, Path.Combine(CommonBaseHelper.AppDirectory, "Data/Plugins/" + _appKey));
                             }

                             if (unzipResult)
                             {
                                 var model = new AppInfo
                                 {
                                     AppId = _id,
                                     AppKey = _appKey,
                                     ToBeDelete = false,
                                     Version = _version,
                                     Name = _appName,
                                     StartUpImage = _startUpImage,
                                     Developer = _developer,
                                     DownloadUrl = _url,
                                     Size = _size,
                                     Info = _info,
                                     PosterUrl = _poster,
                                     Pic1Url = _pic1,
                                     Pic2Url = _pic2,
                                     Pic3Url = _pic3,
                                     WallPaper = _wallPaper,
                                     FileName = fileName
                                 };
                                 // Only .dsy files in _path are found, so a theme extracted into
                                 // Data/Plugins finds none unless they already exist in _path.
                                 var files = Directory.GetFiles(_path, "*.dsy");
                                 if (files.Length > 0)
                                 {
                                     // The first .dsy is taken as the APK. The ?. guards leave the
                                     // label, activity and package name null if GetApkInfo returns
                                     // null.
                                     model.Apk = files[0];
                                     var apk = DuOSApi.GetApkInfo(model.Apk);
                                     model.ApplicationLabel = apk?.ApplicationLabel;
                                     model.LaunchableActivity = apk?.LaunchableActivity;
                                     model.PackageName = apk?.PackageName;
                                     base.Dispatcher.Invoke(new Action(() =>
                                     {
                                         ucLoading.IsActive = false;
                                         DialogHelper.Display("正在安装...", true);
                                     }));

                                     if (!DuOSApi.InstallApp(model.Apk))
                                     {
                                         base.Dispatcher.Invoke(new Action(() =>
                                         {
                                             _timer.Stop();
                                             DialogHelper.CloseDisplay();
                                             DialogHelper.Alert("安装失败！", "提示", null);
                                             if (_focusViewAction != null)
                                             {
                                                 _focusViewAction.Invoke();
                                             }
                                             Close();
                                         }));
                                         // A failed install is neither recorded nor reported as done.
                                         return;
                                     }
                                     else
                                     {
                                         base.Dispatcher.Invoke(new Action(() =>
                                         {
                                             DialogHelper.CloseDisplay();
                                         }));
                                     }
                                 }
                                 // Any existing entry with the same key is replaced, so AppList
                                 // keeps one entry per key.
                                 if (currentModel != null)
                                 {
                                     AppUtils.AppList.Remove(currentModel);

                                 }
                                 AppUtils.AppList.Add(model);
                                 var appDal = new AppDAL();
                                 // Persisted through AppDAL after the in-memory list is updated.
                                 appDal.InsertOrUpdate(model);
                                 this.Dispatcher.Invoke(new Action(() =>
                                 {
                                     if (packageType != PackageType.Theme)
                                     {
                                         DialogHelper.Alert("解压完成！", null);
                                     }
                                     else
                                     {
                                         Global.SetTheme(Path.Combine(CommonBaseHelper.AppDirectory, "Data/Plugins/" + _appKey, _appKey + ".xml"));
                                         DialogHelper.Alert("主题制作完成！", null);
                                     }
                                     if (_updateStatus != null)
                                     {
                                         _updateStatus.Invoke();
                                     }
                                     // The SystemWatcher key also installs the extra menu entry
                                     // and refreshes navigation, the same as in the update branch.
                                     if (model.AppKey == "SystemWatcher")
                                     {
                                         ModelMenuHelper.InstallIronFist(true);
                                         AppUtils.UpdateNavigationMenuCallBack();
                                     }
                                 }));
                             }
                            // This runs whether or not extraction succeeded, so a failed
                            // extraction closes the window without a message.
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                Close();
                                if (_focusViewAction != null)
                                {
                                    _focusViewAction.Invoke();
                                }
                            }));
                                
                        });
                    }
                    else
                    {
                        // For an installed app, only the update flag and the new version are
                        // stored. The files are extracted at the restart (AppUtils.ApplyPendingChanges).
                        currentModel.NeedUpdate = true;
                        currentModel.Version = _version;
                        // Saving NeedUpdate and the version is what makes the change take effect
                        // after the restart.
                        var appDal = new AppDAL();
                        appDal.InsertOrUpdate(currentModel);
                        if (currentModel.AppKey == "SystemWatcher")
                        {
                            
                            ModelMenuHelper.InstallIronFist(true);
                            AppUtils.UpdateNavigationMenuCallBack();
                        }
                        // The message is shown, and the two-second Sleep runs on the dispatcher
                        // thread before the main window closes and ProcessHelper.RestartApp is
                        // called.
                        DialogHelper.Display("升级情报服务系统...", true);
                        Thread.Sleep(2000);
                        Application.Current.MainWindow.Close();
                        ProcessHelper.RestartApp();
                    }
                }
                else
                {
                    // Ticks after extraction has started only stop the timer.
                    _timer.Stop();
                }

            }
        }

        #endregion

        #region ui event

        /// <summary>
        /// Shows the window modally, owned by the main window so it stays over it.
        /// </summary>
        public void ShowFullScreenDialog()
        {
            Owner = Application.Current.MainWindow;
            ShowDialog();
        }

        /// <summary>
        /// The button and the keys below share one cancel path.
        /// </summary>
        private void btnB_Click(object sender, RoutedEventArgs e)
        {
            cancelTask();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // B, Escape and Backspace all cancel the download.
            if (e.Key == Key.B || e.Key == Key.Escape || e.Key == Key.Back)
            {
                cancelTask();
            }
        }
        /// <summary>
        /// Stops polling, pauses the task and removes the temp file before closing. Any exception
        /// is logged, and the window still closes.
        /// </summary>
        private void cancelTask()
        {
            try
            {
                _timer.Stop();
                Downloader.WXL_TaskPause(_hTask);
                // The folder is removed only when the downloader reports the temp file deleted
                // (result 1).
                var deleteResult = Downloader.WXL_DelTempFile(_url, _path, _appPackageRar);
                if (deleteResult == 1)
                {
                    // The folder is deleted recursively only if it lies inside the Application
                    // folder and no recorded app has this key (the folder's name). This keeps the
                    // files of an installed app.
                    if (Directory.Exists(_path) && IsUnderApplicationFolder(_path))
                    {
                        var currentModel =
                           AppUtils.AppList.Where(
                               x =>
                                   x.AppKey == _appKey).
                               FirstOrDefault();
                        if (currentModel == null)
                        {
                            Directory.Delete(_path, true);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
            }
            // Runs after the try block, so the window closes even if cleanup threw.
            Close();
        }
        #endregion
    }
}
