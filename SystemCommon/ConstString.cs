namespace SystemCommon
{
    /// <summary>
    /// 公共常量文字: the messages and the image cache folder the plug-ins share.
    /// </summary>
    public static class ConstString
    {
        /// <summary>海报图片缓存目录 (under the program directory)</summary>
        public const string ImageCachePath = "cache/poster";

        public const string Query_NotExist = "没有查询到数据！";

        public const string System_Exception = "系统出现异常，请稍后再试！";

        public const string NotExist_Parent = "没有上一级页面！";

        public const string NetWorkErrorText = "网络连接异常，请检查网络设置！";
    }
}
