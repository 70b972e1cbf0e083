namespace SystemCommon
{
    /// <summary>
    /// 公共资源键: the keys of the shared resources the host's App.xaml defines.
    /// </summary>
    public static class CommonValue
    {
        /// <summary>白色画刷</summary>
        public const string FrameworkElement_Key_SolidColorBrush_White_Str = "SolidColorBrush_White";

        /// <summary>灰色画刷</summary>
        public const string FrameworkElement_Key_SolidColorBrush_Gray_Str = "SolidColorBrush_Gray";
    }
}
