using System.Windows;
using System.Windows.Media;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// 窗口基类: the borderless, full-screen, see-through window the dialogs and download windows of
    /// the plug-ins are built on; it stays out of the task bar.
    /// </summary>
    public class WindowBase : Window
    {
        public WindowBase()
        {
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            Background = new SolidColorBrush(Color.FromArgb(0xB0, 0, 0, 0));
            WindowState = WindowState.Maximized;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
        }
    }
}
