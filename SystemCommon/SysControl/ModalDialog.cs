using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// 模态弹出框: a borderless window over the whole screen holding Content, owned by the main
    /// window. Keys and KeyClick map A/Enter to PressA, X/F2 to PressX, Y/F3 to PressY; B/Esc raise
    /// PressB and close it.
    /// </summary>
    public class ModalDialog : Window
    {
        private readonly bool _showMask;
        private readonly bool _keysToContent;
        private readonly bool _closeOnA;
        private bool _closed;

        public event EventHandler<EventArgs> PressA;
        public event EventHandler<EventArgs> PressB;
        public event EventHandler<EventArgs> PressX;
        public event EventHandler<EventArgs> PressY;

        /// <param name="showMask">true: the content sits centred on a dimmed screen; false: the content fills the screen.</param>
        /// <param name="keysToContent">true: key presses stay with the content (text input); only Esc and KeyClick act.</param>
        /// <param name="closeOnA">true: the dialog closes after PressA.</param>
        public ModalDialog(bool showMask, bool keysToContent, bool closeOnA)
        {
            _showMask = showMask;
            _keysToContent = keysToContent;
            _closeOnA = closeOnA;
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            Background = showMask ? new SolidColorBrush(Color.FromArgb(0xB0, 0, 0, 0)) : Brushes.Black;
        }

        /// <summary>
        /// Shows the dialog maximised over the main window and waits until it closes.
        /// </summary>
        public void ShowFullScreenDialog()
        {
            var owner = Application.Current == null ? null : Application.Current.MainWindow;
            if (owner != null && owner != this && owner.IsVisible)
            {
                Owner = owner;
            }
            WindowState = WindowState.Maximized;
            ShowDialog();
        }

        /// <summary>
        /// Acts as if the key was pressed, whatever keysToContent says (buttons of the content call it).
        /// </summary>
        public void KeyClick(Key key)
        {
            switch (key)
            {
                case Key.A:
                case Key.Enter:
                    PressA?.Invoke(this, EventArgs.Empty);
                    if (_closeOnA)
                    {
                        CloseDialog();
                    }
                    break;
                case Key.B:
                case Key.Escape:
                    PressB?.Invoke(this, EventArgs.Empty);
                    CloseDialog();
                    break;
                case Key.X:
                case Key.F2:
                    PressX?.Invoke(this, EventArgs.Empty);
                    break;
                case Key.Y:
                case Key.F3:
                    PressY?.Invoke(this, EventArgs.Empty);
                    break;
            }
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            var element = newContent as FrameworkElement;
            if (_showMask && element != null)
            {
                element.HorizontalAlignment = HorizontalAlignment.Center;
                element.VerticalAlignment = VerticalAlignment.Center;
            }
        }

        /// <summary>
        /// Keys the content left unhandled; with keysToContent only Esc.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled || (_keysToContent && e.Key != Key.Escape))
            {
                return;
            }
            KeyClick(e.Key);
        }

        protected override void OnClosed(EventArgs e)
        {
            _closed = true;
            base.OnClosed(e);
        }

        /// <summary>
        /// A handler may already have closed the dialog (or its owner); closing twice throws.
        /// </summary>
        private void CloseDialog()
        {
            if (!_closed)
            {
                Close();
            }
        }
    }
}
