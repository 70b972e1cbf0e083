namespace Plugin_Set.Properties
{
    /// <summary>
    /// 插件资源 (texts).
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The Bluetooth name of a Wii remote (it contains this).
        /// </summary>
        internal static string Wii
        {
            get { return "Nintendo RVL"; }
        }

        internal static string WiiControllerFoundCountFormat
        {
            get { return "发现 {0} 个Wii手柄"; }
        }

        internal static string WiiControllerConnectedCountFormat
        {
            get { return "已连接 {0} 个Wii手柄"; }
        }
    }
}
