namespace Plugin_ApplicationPlatform
{
    /// <summary>
    /// Display texts for download state and version labels. VERSION and LOCALVERSION end with a
    /// full-width colon, ahead of the version text.
    /// </summary>
    public class AppPlatformConstants
    {
        #region 应用中心下载显示文本
        /// <summary>
        /// 已下载
        /// </summary>
        public const string HASDOWNLOAD = "下载状态：已下载";
        /// <summary>
        /// 未下载
        /// </summary>
        public const string NOTDOWNLOAD = "下载状态：未下载";
        /// <summary>
        /// 最新版本
        /// </summary>
        public const string VERSION = "最新版本：";
        /// <summary>
        /// 本地版本
        /// </summary>
        public const string LOCALVERSION = "本地版本：";
        #endregion
    }
}
