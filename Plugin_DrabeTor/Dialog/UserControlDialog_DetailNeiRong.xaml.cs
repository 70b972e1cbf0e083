/*
 * Displays a given string and moves keyboard focus to ScrollText once the control is loaded.
 */
using System.Windows;
using System.Windows.Controls;
using SystemUtility;

namespace Plugin_DrabeTor.Dialog
{
    /// <summary>
    /// UserControlDialog_DetailNeiRong.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlDialog_DetailNeiRong : UserControl
    {
        public UserControlDialog_DetailNeiRong()
        {
            InitializeComponent();
        }

        public UserControlDialog_DetailNeiRong(string strContent)
        {
            InitializeComponent();
            this.txtShowContent.Text = strContent;
        }

        /// <summary>
        /// Focus is set here, not in the constructor, because an element must be loaded to take
        /// focus.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ScrollText.Focus();//设置为焦点
        }

    }
}
