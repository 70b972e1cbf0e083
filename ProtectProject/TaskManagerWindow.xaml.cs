using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using SystemUtility;

namespace ProtectProject
{
    /// <summary>
    /// The overlay the gamepad combination opens while TaskManager runs: "返回平台" brings
    /// TaskManager's window to the front, "取消" or Esc closes it. The guard posts the pad's keys
    /// (Enter, Esc, arrows) to MainHWND.
    /// </summary>
    public partial class TaskManagerWindow : Window
    {
        public TaskManagerWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This window's handle; IntPtr.Zero until it is shown.
        /// </summary>
        public IntPtr MainHWND
        {
            get { return new WindowInteropHelper(this).Handle; }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Activate();
            lbOperation.SelectedIndex = 0;
            itemPlatform.Focus();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
            else if (e.Key == Key.Enter)
            {
                if (itemPlatform.IsSelected)
                {
                    var p = ProcessHelper.ProcessExists("TaskManager");
                    if (p != null)
                    {
                        ProcessHelper.ShowWindow(p.MainWindowHandle, ProcessHelper.SW_SHOW);
                        ProcessHelper.SetForegroundWindow(p.MainWindowHandle);
                    }
                }
                Close();
            }
        }
    }
}
