namespace SystemCommon
{
    /// <summary>
    /// 网络状态
    /// </summary>
    public static class WebUtils
    {
        /// <summary>
        /// 是否连接网络
        /// </summary>
        public static bool blConnectedWeb()
        {
            return DefaultRequestClient.CheckConnectedWeb();
        }
    }
}
