using System;

namespace SystemData.Model
{
    /// <summary>
    /// 已安装应用 (an APK, a plug-in or a theme from the application store), stored by AppDAL.
    /// </summary>
    [Serializable]
    public class AppInfo
    {
        public string AppId { get; set; }
        /// <summary>
        /// 应用简称: its folder Application\AppKey and, for a plug-in, Plugin_AppKey.
        /// </summary>
        public string AppKey { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }
        public string Size { get; set; }
        public string Info { get; set; }
        public string Developer { get; set; }
        public string DownloadUrl { get; set; }
        public string StartUpImage { get; set; }
        public string PosterUrl { get; set; }
        public string Pic1Url { get; set; }
        public string Pic2Url { get; set; }
        public string Pic3Url { get; set; }
        public string WallPaper { get; set; }
        /// <summary>
        /// 包内主文件 (SevenZipUtils.CheckArchiveType): empty for a plug-in.
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// 安卓安装包路径, empty unless the app is an APK.
        /// </summary>
        public string Apk { get; set; }
        public string ApplicationLabel { get; set; }
        public string LaunchableActivity { get; set; }
        public string PackageName { get; set; }
        public bool ToBeDelete { get; set; }
        public bool NeedUpdate { get; set; }
    }
}
