using System.Windows;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// 窗口基类: a borderless dialog window of the platform.
    /// </summary>
    public class WindowBase : Window
    {
        public WindowBase()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
        }
    }
}
