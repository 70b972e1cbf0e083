/*
 * Shows a delete-task control whose btnY button is visible only when the constructor is passed
 * true.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plugin_Set
{
    /// <summary>
    /// UserControlDeleteTask.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlDeleteTask : UserControl
    {
        public UserControlDeleteTask(bool isJustDeleteTaskShow = false)
        {
            InitializeComponent();
            // The parameter defaults to false, so a plain new UserControlDeleteTask() hides btnY.
            if (isJustDeleteTaskShow)
            {
                btnY.Visibility = Visibility.Visible;
            }
            else
            {
                btnY.Visibility = Visibility.Collapsed;
            }
        }
    }
}
