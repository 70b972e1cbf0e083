/*
 * Keeps one record per driver or runtime package to download and install, and a shared static list
 * of those records. The queue-wide status flags are worked out from that list on every read. Each
 * record carries its download progress and handle, install state, installer process id and fail
 * counters. The static flags scan the list with LINQ and report false while the list is null.
 * Nothing is cached, so editing list items or replacing DownloadTasks changes every flag at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Plugin_Set
{
    /// <summary>
    /// 驱动软件下载model
    /// </summary>
    [Description("驱动软件下载model")]
    public class DriverInstallModel
    {
        /// <summary>
        /// 软件名称
        /// </summary>
        [Description("软件名称")]
        public string DriverName
        {
            get;
            set;
        }
        /// <summary>
        /// 软件介绍
        /// </summary>
        [Description("软件介绍")]
        public string DriverDesc
        {
            get;
            set;
        }
        /// <summary>
        /// 下载地址
        /// </summary>
        [Description("下载地址")]
        public string DownloadUrl
        {
            get;
            set;
        }
        /// <summary>
        /// 下载百分比
        /// </summary>
        [Description("下载百分比")]
        public double? DownloadPercent
        {
            // Read by IsDownloading, which treats a value of exactly 1 as the end of a download;
            // null does not count as finished.
            get;
            set;
        }
        /// <summary>
        /// 下载标识
        /// </summary>
        [Description("下载标识")]
        public int DownloadTask
        {
            // Only a positive value makes IsDownloading consider the task; zero or a negative
            // value never counts as an active download.
            get;
            set;
        }
        /// <summary>
        /// 是否已安装
        /// </summary>
        [Description("是否已安装")]
        public bool IsInstalled
        {
            get;
            set;
        }
        /// <summary>
        /// 是否安装成功
        /// </summary>
        [Description("是否安装成功")]
        public bool? IsInstallSuccess
        {
            // Null means no outcome yet, and IsFinishedInstalled waits for every task to leave
            // null.
            get;
            set;
        }
        /// <summary>
        /// 是否正在安装
        /// </summary>
        [Description("是否正在安装")]
        public bool IsInstalling
        {
            get;
            set;
        }
        public string FileName
        {
            get
            {
                // Takes everything after the last slash, so "a/b/setup.exe" gives "setup.exe".
                // With no slash, LastIndexOf returns -1 and the whole URL is returned. A trailing
                // slash gives an empty name.
                var fileName = DownloadUrl.Substring(DownloadUrl.LastIndexOf("/") + 1, DownloadUrl.Length - DownloadUrl.LastIndexOf("/") - 1);

                return fileName;
            }
        }
        /// <summary>
        /// 软件的安装进程
        /// </summary>
        [Description("软件的安装进程")]
        public int IntallProcessId
        {
            get;
            set;
        }
        /// <summary>
        /// 软件下载失败次数
        /// </summary>
        [Description("软件下载失败次数")]
        public int DownloadFailCnt
        {
            get;
            set;
        }
        /// <summary>
        /// 安装软件失败次数
        /// </summary>
        [Description("安装软件失败次数")]
        public int InstallFailCnt
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 下载驱动软件的公共过程
    /// </summary>
    public static class DownloadDriverTask
    {
        /// <summary>
        /// 下载任务任务列表
        /// </summary>
        public static List<DriverInstallModel> DownloadTasks
        {
            // Every status property below reads this list; it is null until assigned.
            get;
            set;
        }
        /// <summary>
        /// 正在进行安装或者下载
        /// </summary>
        [Description("正在进行安装或者下载")]
        public static bool IsRunning
        {
            get
            {
                return IsInstalling || IsDownloading;
            }
        }
        /// <summary>
        /// 正在进行安装
        /// </summary>
        [Description("正在进行下载")]
        public static bool IsInstalling
        {
            get
            {
                // Shows whether any task has its own IsInstalling flag set.
                return DownloadTasks != null ? DownloadTasks.Any(i => i.IsInstalling) : false;
            }
        }
        /// <summary>
        /// 正在进行下载
        /// </summary>
        [Description("正在进行安装")]
        public static bool IsDownloading
        {
            get
            {
                // A task with handle 3 at 0.5 counts, and so does one with a null percent, but one
                // at exactly 1 does not.
                return DownloadTasks != null ? DownloadTasks.Any(i => i.DownloadTask > 0 && i.DownloadPercent != 1) : false;
            }
        }
        /// <summary>
        /// 所有软件已经安装
        /// </summary>
        [Description("所有软件已经安装")]
        public static bool IsAllInstalled
        {
            get
            {
                // All returns true for an empty list, so an assigned but empty list reports
                // everything installed.
                return DownloadTasks != null ? DownloadTasks.All(i => i.IsInstalled) : false;
            }
        }
        /// <summary>
        /// 完成所有软件的安装
        /// </summary>
        [Description("完成所有软件的安装")]
        public static bool IsFinishedInstalled
        {
            get
            {
                // Asks only that each task has an outcome, true or false, so a run where one
                // install failed still counts as finished.
                return DownloadTasks != null ? DownloadTasks.All(i => i.IsInstallSuccess != null) : false;
            }
        }
        /// <summary>
        /// 下载任务的最大失败数
        /// </summary>
        [Description("下载任务的最大失败数")]
        public static int MaxDownloadFailCnt
        {
            get
            {
                // Fixed at 60, like MaxInstallFailCnt; the counts themselves live in each task's
                // DownloadFailCnt and InstallFailCnt.
                return 60;
            }
        }
        /// <summary>
        /// 安装软件的最大失败数
        /// </summary>
        [Description("安装软件的最大失败数")]
        public static int MaxInstallFailCnt
        {
            get
            {
                return 60;
            }
        }
    }
}
