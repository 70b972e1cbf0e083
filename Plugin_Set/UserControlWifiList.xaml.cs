/*
 * Lists Wi-Fi networks and lets the user connect, disconnect or leave, either by keys on a list
 * item or with the A, X and B buttons. On load, InitWifi creates a new WifiHelper and binds its
 * Ssids to the list box. Connect either connects directly and tracks progress through WifiNotify,
 * or opens a full-screen password dialog that rebuilds the list when it finishes. Leaving,
 * disconnecting and a successful connect all raise OperaitonCompleted so the host can react.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Plugin_Set.Common;
using SystemCommon;
using SystemCommon.SysControl;

namespace Plugin_Set
{
    /// <summary>
    /// UserControlWifiList.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlWifiList : UserControl
    {
        WifiHelper _helper;

        /// <summary>
        /// Raised with null EventArgs, so subscribers must not read the event arguments.
        /// </summary>
        public EventHandler OperaitonCompleted { get; set; }

        public UserControlWifiList()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(UserControlWifiList_Loaded);
            // The control is its own DataContext so XAML bindings can reach its properties.
            DataContext = this;
        }

        void UserControlWifiList_Loaded(object sender, RoutedEventArgs e)
        {
            InitWifi();
        }

        void FileItemKeyDown(object sender, KeyEventArgs e)
        {
            AudioHelper.Play( SysAudio.Dialog, true);

            // Neither cast is null-checked, so this handler expects a ListBoxItem whose
            // DataContext is a WIFISSID.
            var item = sender as ListBoxItem;
            var source = item.DataContext as WIFISSID;
            // A or Enter connect, X or F2 disconnect then finish, and B, Backspace or Escape
            // finish without changes, matching btnA, btnX and btnB.
            if (e.Key == Key.A || e.Key == Key.Enter)
            {
                Connect(source);
            }
            else if (e.Key == Key.X || e.Key == Key.F2)
            {
                // Disconnect is attempted only for a connected network, but the control finishes
                // either way.
                if ( source.IsConnected)
                {
                    WifiHelper.Disconnect(source);
                }
                InvokeCompleted();
            }
            else if (e.Key == Key.B || e.Key == Key.Back || e.Key == Key.Escape)
            {
                InvokeCompleted();
            }
        }
        /// <summary>
        /// A click only selects the item, so a later A press or btnA acts on it; it never connects
        /// by itself.
        /// </summary>
        void FileItemClick(object sender, EventArgs e)
        {
            AudioHelper.Play( SysAudio.Dialog, true);
            var item = sender as ListBoxItem;
            if (item != null)
            {
                item.IsSelected = true;
            }
        }

        void btnA_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play( SysAudio.Dialog, true);
            var source = wifiListBox.SelectedItem as WIFISSID;
            Connect(source);
        }

        void Connect(WIFISSID ssid)
        {
            // Null or already-connected networks are ignored.
            if (ssid != null && !ssid.IsConnected)
            {
                // A saved profile or an open network needs no password, so an empty key is passed
                // and WifiNotify reports progress.
                if (ssid.HasProfile || !ssid.SecurityEnable)
                {
                    WifiHelper.Connect(ssid, "", WifiNotify);
                }
                else
                {
                    var dialog = new ModalDialog(false, true, true);
                    var ucInputPassword = new UserControlInputPassword(ssid);
                    // When password entry finishes, the dialog closes and the list is rebuilt so
                    // it reflects any new connection or profile.
                    ucInputPassword.OperationCompleted += (oo, ee) =>
                    {
                        dialog.Close();
                        InitWifi();
                    };
                    dialog.Content = ucInputPassword;
                    dialog.ShowFullScreenDialog();
                }
            }
        }

        void InitWifi()
        {
            try
            {
                // Each call replaces the previous helper and its Ssids collection.
                _helper = new WifiHelper();
                wifiListBox.ItemsSource = _helper.Ssids;
                wifiListBox.SelectedIndex = 0;

                // ContainerFromIndex returns null if the first container has not been generated
                // yet, and focus is then left where it is.
                var item = wifiListBox.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
                if (item != null)
                {
                    item.Focus();
                }
            }
            catch (Exception exp)
            {
                // Any failure while building the list is shown as an alert instead of propagating.
                DialogHelper.Alert(exp.Message);
            }
        }
        void WifiNotify(object sender, WifiEventArgs e)
        {
            // The update is marshalled to the UI thread because it changes ucLoading and may show
            // a dialog.
            this.Dispatcher.Invoke(new Action(() =>
            {
                // While the attempt is still running, each Reason is shown on the loading
                // indicator. Once it ends, success finishes the control, and failure hides the
                // indicator and reports a wrong password.
                if (e.End != false)///连接完成
                {
                    if (e.Result == true)
                    {
                        InvokeCompleted();
                    }
                    else if (e.Result == false)
                    {
                        ucLoading.IsActive = false;
                        DialogHelper.Alert("密码错误！");
                    }
                }
                else
                {
                    ucLoading.IsActive = true;
                    ucLoading.Message = e.Reason;
                }
            }));
        }

        void btnX_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play( SysAudio.Dialog, true);
            var source = wifiListBox.SelectedItem as WIFISSID;

            // This follows the same path as the X key, but it also checks for no selection.
            if (source != null && source.IsConnected)
            {
                WifiHelper.Disconnect(source);
            }

            InvokeCompleted();
        }
        void btnB_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play( SysAudio.Dialog, true);
            InvokeCompleted();
        }

        void InvokeCompleted()
        {
            // With no subscriber, finishing does nothing.
            if (OperaitonCompleted != null)
            {
                OperaitonCompleted(this, null);
            }
        }
    }
}
