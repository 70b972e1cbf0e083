/*
 * Builds a query screen where the user picks game categories (ugFenLei) and tags (ugBiaoQian) as
 * toggle buttons, then opens a result list filtered by those picks. On load, both lists are
 * fetched on a background task and turned into buttons on the UI thread. Mouse clicks, the A key
 * and btnA all funnel into UniformGridSel, which keeps a grid's selection rules: a Tag of 0 stands
 * alone, and at most three buttons may stay checked. DoSearch collects the checked buttons of each
 * grid and hands them to UserControlDrabeTorQueryList; B, Escape or Back return to the list
 * screen.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using SystemCommon;
using SystemCommon.SysControl;
using Plugin_DrabeTor.Common;
using Plugin_DrabeTor.Dialog;
using Plugin_DrabeTor.Service;

namespace Plugin_DrabeTor
{
    /// <summary>
    /// UserControlDrabeTorQuery.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlDrabeTorQuery : UserControl
    {
        public UserControlDrabeTorQuery()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Runs the two service calls off the UI thread so the screen stays responsive. Every
        /// control access goes through Dispatcher.Invoke because WPF controls may only be touched
        /// from their owning thread.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Task.Factory.StartNew(() =>
            {
                try
                {


                    #region 获取游戏分类、标签、标签组合
                    this.Dispatcher.Invoke(new Action(() =>//执行在UI线程
                    {
                        ucLoading.IsActive = true;
                    }));//执行在UI线程


                    // Both fetches run one after the other on the worker thread, before any UI
                    // update, so the grids are filled only once both results are in.
                    Plugin_DrabeTor.Model.ModelGameFenLei ModelFL = ServiceGameFenLei.GetModelGameFenLei();
                    Plugin_DrabeTor.Model.ModelGameBiaoQian modeBQ = ServiceGameBiaoQian.GetModelGameBiaoQian();



                    // Both grids are cleared before refilling, so buttons from an earlier load are
                    // not duplicated. Each list is handled on its own: one failing still lets the
                    // other render.
                    this.Dispatcher.Invoke(new Action(() =>//执行在UI线程
                    {
                        ucLoading.IsActive = false;
                        ugFenLei.Children.Clear();
                        ugBiaoQian.Children.Clear();
                        #region 分类、标签


                        // A non-empty ErrorMsg means the fetch failed; its text is shown as an
                        // alert instead of building buttons.
                        if (ModelFL.ErrorMsg == "")
                        {
                            UIHelper.AddSelectButtonToUniformGridForFenLei(ModelFL.info.p, ugFenLei);
                        }
                        else
                        {
                            DialogHelper.Alert(ModelFL.ErrorMsg, "游戏分类获取失败！", null);
                        }

                        if (modeBQ.ErrorMsg == "")
                        {
                            UIHelper.AddSelectButtonToUniformGridForBiaoQian(modeBQ.info.p, ugBiaoQian);
                        }
                        else
                        {
                            DialogHelper.Alert(modeBQ.ErrorMsg, "游戏标签获取失败！", null);
                        }


                        // Puts keyboard focus into the category grid so gamepad-style key
                        // navigation starts there.
                        ugFenLei.Focus();

                        #endregion
                    }));//执行在UI线程
                    #endregion
                }
                catch (Exception ex)
                {
                    // Any exception from the fetches or the UI work is logged and reported with a
                    // generic alert instead of bringing down the task.
                    LogHelper.Error(ex, "");
                    this.Dispatcher.Invoke(new Action(() =>//执行在UI线程
                                             {
                                                 DialogHelper.Alert("查询出现异常！", "提示", null);
                                             }));//执行在UI线程
                }
            });
        }

        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Three keys share the back action; marking the event handled stops it from bubbling
            // to parent handlers.
            if (e.Key == Key.B || e.Key == Key.Escape || e.Key == Key.Back)
            {
                btnB_Click(null, null);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Takes no use of sender or e, which is why the key handler can call it with nulls.
        /// </summary>
        private void btnB_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.click);
            PluginManager.ChangeContent(MainHelper.UserControlDrabeTorList);
        }

        /// <summary>
        /// Toggles whichever button currently has focus, checking the tag grid first and then the
        /// category grid, and returns after the first match; with no focused button nothing
        /// changes.
        /// </summary>
        private void btnA_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in ugBiaoQian.Children)
            {
                if (item is ToggleButton)
                {
                    ToggleButton btntemp = item as ToggleButton;
                    if (btntemp.IsFocused)
                    {
                        if (btntemp.IsChecked.GetValueOrDefault() == true)
                        {
                            btntemp.IsChecked = false;
                        }
                        else
                        {
                            btntemp.IsChecked = true;
                        }
                        // Toggling happens before UniformGridSel, so the limit check sees the new
                        // state and can revert it.
                        UniformGridSel(btntemp, ugBiaoQian);

                        return;
                    }
                }
            }

            foreach (var item in ugFenLei.Children)
            {
                if (item is ToggleButton)
                {
                    ToggleButton btntemp = item as ToggleButton;
                    if (btntemp.IsFocused)
                    {
                        if (btntemp.IsChecked.GetValueOrDefault() == true)
                        {
                            btntemp.IsChecked = false;
                        }
                        else
                        {
                            btntemp.IsChecked = true;
                        }
                        UniformGridSel(btntemp, ugFenLei);

                        return;
                    }
                }
            }

        }
        /// <summary>
        /// Unchecks every toggle button in the grid; non-button children are skipped.
        /// </summary>
        private void ClearSelect(UniformGrid ug)
        {
            foreach (UIElement item in ug.Children)
            {
                if (item is ToggleButton)
                {
                    (item as ToggleButton).IsChecked = false;
                }
            }
        }



        /// <summary>
        /// Maps each checked button's Tag (as int) to its displayed Content. Convert.ToInt32 turns
        /// a null Tag into 0, and Dictionary.Add throws if two checked buttons share the same Tag.
        /// </summary>
        private Dictionary<int, string> GetSelectIds(UniformGrid ug)
        {
            Dictionary<int, string> dic = new Dictionary<int, string>();

            foreach (UIElement item in ug.Children)
            {
                if (item is ToggleButton)
                {
                    ToggleButton tb = item as ToggleButton;
                    if (tb.IsChecked == true)
                    {

                        dic.Add(Convert.ToInt32(tb.Tag), Convert.ToString(tb.Content));
                    }
                }
            }
            return dic;
        }


        private void ugBiaoQian_GotFocus(object sender, RoutedEventArgs e)
        {
            // When focus lands on the grid itself rather than on one of its buttons, it is passed
            // to the first child. With no tags loaded there is no child, and focus stays.
            if (!(e.OriginalSource is ToggleButton) && ugBiaoQian.Children.Count > 0)
            {
                ugBiaoQian.Children[0].Focus();
                e.Handled = true;
            }
        }

        private void ugFenLei_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// A and Return both start the search from the search button; handling the event stops the
        /// key from reaching UserControl_KeyDown.
        /// </summary>
        private void btnSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.A || e.Key == Key.Return)
            {
                DoSearch();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Reads both grids at the moment of the call, so the result screen gets exactly what is
        /// checked now; an empty dictionary is passed when nothing is checked.
        /// </summary>
        private void DoSearch()
        {
            #region 查询
            AudioHelper.Play(SysAudio.click);

            Dictionary<int, string> selectBiaoQian = GetSelectIds(ugBiaoQian);
            Dictionary<int, string> selectFenLei = GetSelectIds(ugFenLei);

            PluginManager.ChangeContent(new UserControlDrabeTorQueryList(selectFenLei, selectBiaoQian));
            #endregion
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            DoSearch();
        }

        /// <summary>
        /// Only key presses that started on a toggle button count. The A key flips the button by
        /// hand, since a key press does not toggle it the way a click does, then applies the grid
        /// rules.
        /// </summary>
        private void ugFenLei_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.OriginalSource is ToggleButton)
            {

                if (e.Key == Key.A)
                {
                    try
                    {
                        AudioHelper.Play(SysAudio.click);
                        ToggleButton tb = e.OriginalSource as ToggleButton;
                        if (tb.IsChecked == true)
                        {
                            tb.IsChecked = false;
                        }
                        else
                        {
                            tb.IsChecked = true;
                        }
                        UniformGridSel(tb, ugFenLei);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error(ex, "");
                        DialogHelper.Alert("选择出现异常！", "提示", null);
                    }
                }
            }
        }

        /// <summary>
        /// Called after the button's new state is set. A Tag of 0 clears the whole grid and leaves
        /// only that button checked. Any other Tag unchecks the grid's first child and then
        /// enforces the limit.
        /// </summary>
        private void UniformGridSel(ToggleButton btntemp, UniformGrid ug)
        {
            if (Convert.ToInt32(btntemp.Tag) == 0)
            {
                ClearSelect(ug);
                btntemp.IsChecked = true;
                return;
            }


            (ug.Children[0] as ToggleButton).IsChecked = false;
            // For example, with three buttons checked, checking a fourth gives a count of 4, so
            // that button is unchecked again and the dialog is shown; the count goes back to 3.
            if (GetSelectIds(ug).Count > 3)
            {
                WindowDialog dialog = new WindowDialog();
                btntemp.IsChecked = false;
                UserControlDialog_DetailCommon ud = new UserControlDialog_DetailCommon("您最多只能选择3个标签！");
                // The dialog's A button closes it through DoA; the selection has already been
                // reverted before the dialog is shown.
                ud.btnA.Click += (oo_a, ee_a) =>
                {
                    dialog.DoA(null);
                };
                dialog.SetContent(ud);
                dialog.ShowFullScreenDialog();
            }
        }

        /// <summary>
        /// A ToggleButton has already flipped its own IsChecked when Click is raised, so this
        /// handler only plays the sound and applies the grid rules, with no manual toggle.
        /// </summary>
        private void ugFenLei_Click(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is ToggleButton)
            {

                ToggleButton tb = e.OriginalSource as ToggleButton;
                AudioHelper.Play(SysAudio.click);
                UniformGridSel(tb, ugFenLei);

            }
        }

        /// <summary>
        /// Same click handling as the category grid, applied to the tag grid and its own three-item
        /// limit.
        /// </summary>
        private void ugBiaoQian_Click(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is ToggleButton)
            {



                ToggleButton tb = e.OriginalSource as ToggleButton;
                AudioHelper.Play(SysAudio.click);
                UniformGridSel(tb, ugBiaoQian);

            }
        }

        /// <summary>
        /// Mirrors ugFenLei_KeyDown for tags: A flips the focused button by hand, and any exception
        /// is logged and shown as an alert instead of escaping the key event.
        /// </summary>
        private void ugBiaoQian_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.OriginalSource is ToggleButton)
            {
                if (e.Key == Key.A)
                {
                    try
                    {
                        AudioHelper.Play(SysAudio.click);
                        ToggleButton tb = e.OriginalSource as ToggleButton;
                        if (tb.IsChecked == true)
                        {
                            tb.IsChecked = false;
                        }
                        else
                        {
                            tb.IsChecked = true;
                        }

                        UniformGridSel(tb, ugBiaoQian);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error(ex, "");
                        DialogHelper.Alert("选择出现异常！", "提示", null);
                    }
                }
            }
        }


    }
}
