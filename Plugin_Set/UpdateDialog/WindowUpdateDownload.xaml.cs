/*
 * Shows the progress of an update package download and drives the download task by polling it once
 * a second from a DispatcherTimer. Each tick queries the task, shows the percent, and reacts to
 * its state. In an error state the temp file is deleted, StringHelper.IsEnableBackLink is flipped
 * and a new download begins, up to five times. States 2, 5 and 6 restart the task. A finished file
 * is checked against the expected MD5. On a match, this window and the main window close and the
 * upgrade program starts; a mismatch deletes the file and downloads again, up to four times.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace Plugin_Set.UpdateDialog
{
    /// <summary>
    /// WindowUpdateDownload.xaml 的交互逻辑
    /// </summary>
    public partial class WindowUpdateDownload : SystemCommon.SysControl.WindowBase
    {
        /// <summary>
        /// Replaced whenever a new download begins, so later ticks query the newest task.
        /// </summary>
        private int _hTask;
        private Model.ModelPlatformUpdateItem _model;
        /// <summary>
        /// _tryCount limits MD5 re-downloads to four, and _failCount limits error-state restarts to
        /// five; the two limits are counted separately.
        /// </summary>
        private int _tryCount = 0;
        private int _failCount = 0;
        private string _path;
        public WindowUpdateDownload(int hTask, Model.ModelPlatformUpdateItem model)
        {
            _path = SystemCommon.CommonBaseHelper.AppDirectory + "\\Upgrade\\";
            InitializeComponent();
            this.DataContext = this;
            // The timer starts before _hTask and _model are set, but its first tick runs on this
            // dispatcher after the constructor has returned, so both are set by then.
            DispatcherTimer t = new DispatcherTimer();
            t.Interval = new TimeSpan(0, 0, 0, 1);
            t.Tick += new EventHandler(timer_Tick);
            t.Start();

            _hTask = hTask;
            _model = model;
        }

        void timer_Tick(object sender, EventArgs e)
        {
            // After five error restarts the timer stops and only the failure text is shown; the
            // window stays open.
            if (_failCount >= 5)
            {
                ((DispatcherTimer)sender).Stop();
                this.downloadPercent.Text = "未知";
                this.taskStatus.Text = "下载不成功";
                return;
            }
            long downloadSize = 0;
            long totalSize = 0;
            float percent = 0;
            int speed = 0;
            int state = 0;
            int errorcode = 0;
            SystemDownLoad.Downloader.WXL_QueryTaskInfo(_hTask, ref state, ref errorcode, ref downloadSize, ref totalSize, ref percent, ref speed);
            this.downloadPercent.Text = string.Format("{0:F1}%", percent);
            this.progressBar.Value = percent;
            //下载遇到错误时
            if (state == 1)
            {
                if (_failCount < 5)
                {
                    SystemDownLoad.Downloader.WXL_TaskPause(_hTask);
                    int ret = SystemDownLoad.Downloader.WXL_DelTempFile(Plugin_Set.Common.MainHelper.GetFileAddress(_model.xzdz), _path, "plpg@123qwe!" + _model.yybbh + ".zip");
                    // A retry happens only when deleting the temp file returns 1; for example, the
                    // third such retry shows "重试中(3/5)" and replaces _hTask with the new task.
                    if (ret == 1)
                    {
                        SystemCommon.StringHelper.IsEnableBackLink = !SystemCommon.StringHelper.IsEnableBackLink;
                        _failCount = _failCount + 1;
                        this.taskStatus.Text = "重试中(" + _failCount + "/5" + ")";
                        _hTask = Plugin_Set.Common.UpdateHelper.DownloadUpdatePackage(_model);
                        return;
                    }
                }
            }
            // State 1 with a failed delete has no case here, so that tick does nothing more.
            switch (state)
            {
                case 2:
                case 5:
                case 6:
                    SystemDownLoad.Downloader.WXL_TaskStart(_hTask);
                    break;
                case 3:
                    this.taskStatus.Text = "下载中...";
                    break;
                case 4:
                    string path = _path + "plpg@123qwe!" + _model.yybbh + ".zip";
                    // This file name must match the one given to WXL_DelTempFile above, built from
                    // the version number yybbh.
                    if (SystemCommon.MD5Helper.GetFileMd5Code(path) == _model.yymd5)
                    {
                        ((DispatcherTimer)sender).Stop();
                        this.Close();
                        Application.Current.MainWindow.Close();
                        SystemUtility.ProcessHelper.StartProcess(@"plmainUpgrade.exe", SystemCommon.CommonBaseHelper.AppDirectory);
                    }
                    else
                    {
                        // Each of the first four mismatches deletes the file and starts a new
                        // download; a delete failure is only logged and the download still
                        // restarts. After that the timer keeps running, so later ticks recompute
                        // the MD5 and show the error again.
                        if (_tryCount < 4)
                        {
                            try
                            {
                                System.IO.File.Delete(path);
                            }
                            catch (Exception es)
                            {
                                SystemCommon.LogHelper.Error(es, "");
                            }
                            _hTask = Plugin_Set.Common.UpdateHelper.DownloadUpdatePackage(_model);
                            _tryCount = _tryCount + 1;
                        }
                        else
                        {
                            this.taskStatus.Text = "MD5校验异常";
                        }
                    }
                    break;
            }
        }

        #region 扩展方法

        //全屏
        public void ShowFullScreenDialog()
        {
            // When a main window exists it becomes the owner, so the dialog stays above it;
            // ShowDialog blocks until this window closes.
            if (Application.Current.MainWindow != null)
            {
                Owner = Application.Current.MainWindow;
            }
            ShowDialog();
        }

        #endregion
    }
}
