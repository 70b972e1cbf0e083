/*
 * Shows one content control in a modal window and maps keys to four commands. Window_KeyDown sends
 * A/Enter to DoA, B/Escape/Back to DoB, X/F2 to DoX and Y/F3 to DoY. Each command plays a sound
 * and then raises its event. Only DoA and DoB close the window afterwards. Callers subscribe to
 * the events and call SetContent before ShowFullScreenDialog, because ShowDialog blocks until the
 * window closes.
 */
using System;
using System.Windows;
using System.Windows.Input;
using SystemCommon;
using SystemCommon.SysControl;
using System.Windows.Controls;

namespace Plugin_DrabeTor.Dialog
{
    public partial class WindowDialog : WindowBase
    {
        public event EventHandler<EventArgs> PressA;
        public event EventHandler<EventArgs> PressB;
        public event EventHandler<EventArgs> PressX;
        public event EventHandler<EventArgs> PressY;

        /// <summary>
        /// 设置内容页面
        /// </summary>
        public void SetContent(UserControl uc)
        {
            // Centring keeps the content in the middle of gdContent whatever its size.
            uc.VerticalAlignment = VerticalAlignment.Center;
            uc.HorizontalAlignment = HorizontalAlignment.Center;

            // Clearing first means gdContent holds at most one child, so a second call replaces
            // the earlier content.
            gdContent.Children.Clear();
            gdContent.Children.Add(uc);
        }

        public WindowDialog()
        {
            InitializeComponent();
        }

        public void ShowFullScreenDialog()
        {
            // Owner is set only when a main window exists, so the dialog can still open without
            // one.
            if (Application.Current.MainWindow != null)
            {
                Owner = Application.Current.MainWindow;
            }

            // This blocks until the window closes, for example through DoA or DoB.
            ShowDialog();
        }

        /// <summary>
        /// Command A
        /// </summary>
        public void DoA(KeyEventArgs e)
        {
            AudioHelper.Play(SysAudio.OK_2, false);

            if (PressA != null)
                PressA(this, e);

            // The window closes after the handlers run, so subscribers still see it open.
            this.Close();
        }

        /// <summary>
        /// Command B
        /// </summary>
        public void DoB(KeyEventArgs e)
        {
            AudioHelper.Play(SysAudio.OK_2, false);

            if (PressB != null)
                PressB(this, e);

            this.Close();
        }

        /// <summary>
        /// Command X
        /// </summary>
        public void DoX(KeyEventArgs e)
        {
            AudioHelper.Play(SysAudio.OK_2, false);

            // DoX and DoY leave the dialog open, so their handlers can fire on repeated presses.
            if (PressX != null)
                PressX(this, e);
        }

        /// <summary>
        /// Command Y
        /// </summary>
        public void DoY(KeyEventArgs e)
        {
            AudioHelper.Play(SysAudio.OK_2, false);

            if (PressY != null)
                PressY(this, e);
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // These are separate ifs, but no key appears in two groups, so each press runs at most
            // one command.
            if (e.Key == Key.A || e.Key == Key.Enter)
            {
                DoA(e);
            }
            if (e.Key == Key.B || e.Key == Key.Escape || e.Key == Key.Back)
            {
                DoB(e);
            }
            if (e.Key == Key.F2 || e.Key == Key.X)
            {
                DoX(e);
            }
            if (e.Key == Key.Y || e.Key == Key.F3)
            {
                DoY(e);
            }
        }
    }
}
