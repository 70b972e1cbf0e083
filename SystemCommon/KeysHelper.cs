namespace SystemCommon
{
    /// <summary>
    /// 缓存键: the names of the image cache folders.
    /// </summary>
    public static class KeysHelper
    {
        /// <summary>
        /// 应用中心图片缓存
        /// </summary>
        public const string APPCACHE = "AppCache";
    }
}
