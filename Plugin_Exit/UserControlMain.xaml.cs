/*
 * Lists operation items and asks for confirmation in a full-screen modal dialog when one is picked
 * by mouse click, by A or Enter on the list, or by the A button. Each path plays a click sound and
 * ends in operationHandler, which builds a fresh dialog and alert for that choice. Confirming
 * hides the main window. Depending on the item title, it then powers off or restarts the machine
 * through shutdown.exe, closes the app, or closes and relaunches it.
 */
using SystemCommon;
using SystemCommon.SysControl;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SystemUtility;
using IPlugin;

namespace Plugin_Exit
{
    public partial class UserControlMain : UserControl
    {
        #region 通用成员: 弹出框

        /// <summary>
        /// Both fields are replaced on each operationHandler call, and the new alert becomes the
        /// new dialog's content.
        /// </summary>
        ModalDialog _dialog;
        UserControlAlert _alert;
        #endregion

        #region 初始化及控件事件

        public UserControlMain()
        {
            InitializeComponent();
        }

        #endregion

        private void ListBox_Click(object sender, RoutedEventArgs e)
        {
            // Clicks bubble up from inside the list, and only those that start on an OperationItem
            // begin an operation.
            if (e.OriginalSource is OperationItem)
            {
                AudioHelper.Play(SysAudio.Click);
                OperationItem o = e.OriginalSource as OperationItem;
                operationHandler(o);
            }
        }

        private void ListBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.A || e.Key == Key.Enter)
            {
                AudioHelper.Play(SysAudio.Click);
                ListBox listBox = sender as ListBox;
                // The entries are ListBoxItems holding an OperationItem.
                if ((listBox.SelectedItem as ListBoxItem)?.Content is OperationItem)
                {
                    // SelectedItem is read again here after the type check above.
                    OperationItem item = (listBox.SelectedItem as ListBoxItem).Content as OperationItem;
                    operationHandler(item);
                }
            }
        }

        private void operationHandler(OperationItem item)
        {
            string errorNum = "";
            try
            {
                AudioHelper.Play(SysAudio.Click);
                _dialog = new ModalDialog(true, false, true);
                _alert = new UserControlAlert(item.Title);
                // The alert's buttons forward to the dialog as A and B key presses, so clicks and
                // keys share the dialog's handling. Only PressA is subscribed here.
                _alert.btnA.Click += (oo, ee) => { _dialog.KeyClick(Key.A); };
                _alert.btnB.Click += (oo, ee) => { _dialog.KeyClick(Key.B); };
                _dialog.Content = _alert;
                // Titles are compared exactly, and a title matching none of the four cases only
                // hides the window.
                _dialog.PressA += (o, e) =>
                {
                    Application.Current.MainWindow.Hide();
                    if (item.Title == "关机")
                    {
                        errorNum = "PluginExit_OperationItem_肯定关机";
                        // The "s" switch becomes the arguments "-s -t 5", which powers off after
                        // five seconds.
                        powerManage("s");
                    }
                    if (item.Title == "重启")
                    {
                        errorNum = "PluginExit_OperationItem_肯定重启";
                        // The "r" switch becomes "-r -t 5", which restarts after five seconds.
                        powerManage("r");
                    }
                    if (item.Title == "退出")
                    {
                        errorNum = "PluginExit_OperationItem_肯定退出";
                        Application.Current.MainWindow.Close();
                    }
                    if (item.Title == "退出重启")
                    {
                        errorNum = "PluginExit_OperationItem_肯定退出并重启";
                        // The main window is closed first, and then ProcessHelper.RestartApp
                        // starts the app again.
                        Application.Current.MainWindow.Close();
                        ProcessHelper.RestartApp();
                    }
                };
                _dialog.ShowFullScreenDialog();
            }
            catch (Exception ex)
            {
                // A failure while building or showing the dialog is logged and then reported in an
                // alert, with errorNum passed as the detail.
                LogHelper.Error(ex, "");
                DialogHelper.Alert("处理时发生错误", errorNum, null);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Preselects the second entry (index 1) so that a keyboard confirmation has a target
            // when the control appears.
            exitApplication.Focus();
            lbOperationList.SelectedIndex = 1;
        }

        private void btnA_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.Click);
            // Focus may be on the list container or on the item itself. For a container, its
            // content is checked instead.
            if (Keyboard.FocusedElement is OperationItem || Keyboard.FocusedElement is ListBoxItem)
            {
                Object receivingObject = null;
                if (Keyboard.FocusedElement is ListBoxItem)
                {
                    receivingObject = (Keyboard.FocusedElement as ListBoxItem).Content;
                }
                else
                {
                    receivingObject = Keyboard.FocusedElement;
                }
                // A ListBoxItem whose content is not an OperationItem gets the same prompt as when
                // nothing is focused.
                if (receivingObject is OperationItem)
                {
                    operationHandler(receivingObject as OperationItem);
                }
                else
                {
                    DialogHelper.Alert("选择断电开始项目。", null);
                }
            }
            else
            {
                DialogHelper.Alert("选择断电开始项目。", null);
            }
        }

        /// <summary>
        /// Runs shutdown.exe with no window, the given switch (s shut down, r restart) and a five-second delay.
        /// </summary>
        private void powerManage(string arg)
        {
            // The process is started and not awaited, so the method returns while shutdown's
            // five-second countdown runs.
            new Process
            {
                StartInfo =
                {
                    FileName = "shutdown.exe",
                    Arguments = "-" + arg + " -t 5",
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                }
            }.Start();
        }
    }
}
