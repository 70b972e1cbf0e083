/*
 * Asks for a Wi-Fi password with an on-screen keyboard and connects to the given network with it.
 * WifiHelper reports progress through WifiNotify, which moves each report onto the UI thread to
 * drive the spinner and the error tip. OperationCompleted is raised with null arguments on
 * success, Exit, Escape and Backspace alike, so the listener closes the dialog without learning
 * which one happened.
 */
namespace Plugin_Set
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Effects;
    using Plugin_Set.Common;
    using SystemCommon;
    using SystemCommon.SysControl;

    using SystemUtility;

    /// <summary>
    /// UserControlInputPassword.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlInputPassword : UserControl
    {

        public EventHandler OperationCompleted { get; set; }
        private WIFISSID _ssid;

        public UserControlInputPassword(WIFISSID ssid = null)
        {
            InitializeComponent();
            // Ties the on-screen keyboard to the password box so its key presses go into txtPwd.
            QwertyPasswordBoxHelper.BindPasswordBoxEvent(qwertyKeyboard, new PasswordBox[]{txtPwd});
            txtPwd.Focus();
            _ssid = ssid;
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.BtnSubmit, true);
            tipMessage.Visibility = Visibility.Hidden;
            // The previous error tip is hidden first so that a failed retry shows it again
            // cleanly; WifiNotify then receives every progress and result report for this attempt.
            WifiHelper.Connect(_ssid, txtPwd.Password, WifiNotify);
        }

        /// <summary>
        /// Reports may come from a non-UI thread, so all UI changes are wrapped and run through
        /// Dispatcher.Invoke, which waits until the UI thread has run them.
        /// </summary>
        private void WifiNotify(object sender, WifiEventArgs e)
        {
            Action action = () =>
                {
                    if (e.End)
                    {
                        if (e.Result == true)
                        {
                            if(OperationCompleted!=null)
                            {
                                OperationCompleted(this, null);
                            }
                        }
                        else if (e.Result == false)
                        {
                            // On failure the spinner stops and the tip appears; the dialog stays
                            // open for another try.
                            ucLoading.IsActive = false;
                            tipMessage.Visibility = Visibility.Visible;
                        }

                    }
                    else
                    {
                        // An unfinished report keeps the spinner running and shows its reason as
                        // the progress text.
                        ucLoading.IsActive = true;
                        ucLoading.Message = e.Reason;
                    }
                };
            this.Dispatcher.Invoke(action);
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.BtnSubmit, true);
            if (OperationCompleted != null)
            {
                OperationCompleted(this, null);
            }
        }

        private void txtPwd_GotFocus(object sender, RoutedEventArgs e)
        {
            tipMessage.Visibility = Visibility.Hidden;
        }

        private void UserControl_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if(e.Key == System.Windows.Input.Key.Up || e.Key == System.Windows.Input.Key.Down
                || e.Key == System.Windows.Input.Key.Right || e.Key == System.Windows.Input.Key.Left)
            {
                AudioHelper.Play(SysAudio.ItemMove, true);
            }
            // Escape and Backspace close the dialog like Exit; marking the key handled stops it
            // from routing further.
            if (e.Key == System.Windows.Input.Key.Escape || e.Key == System.Windows.Input.Key.Back)
            {
                if (OperationCompleted != null)
                {
                    OperationCompleted(this, null);
                }
                e.Handled = true;
            }
        }


    }
}
