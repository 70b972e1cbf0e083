namespace SystemCommon
{
    /// <summary>
    /// 应用包类型 (SevenZipUtils.CheckArchiveType).
    /// </summary>
    public enum PackageType
    {
        /// <summary>
        /// 安卓应用: holds a .dsy (APK)
        /// </summary>
        Apk,
        /// <summary>
        /// 平台插件: holds a Plugin_*.dll
        /// </summary>
        Plugin,
        /// <summary>
        /// 主题: anything else
        /// </summary>
        Theme
    }
}
