/*
 * Shows a given text in txtShowContent and gives ScrollText keyboard focus when the control loads.
 */
using System.Windows;
using System.Windows.Controls;
using SystemUtility;

namespace Plugin_DrabeTor.Dialog
{
    /// <summary>
    /// UserControlDialog_DetailPeiZhi.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlDialog_DetailPeiZhi : UserControl
    {
        public UserControlDialog_DetailPeiZhi()
        {
            InitializeComponent();
        }

        public UserControlDialog_DetailPeiZhi(string strContent)
        {
            InitializeComponent();
            this.txtShowContent.Text = strContent;

           
        }

        /// <summary>
        /// Focus waits for Loaded because an element not yet in the visual tree cannot take
        /// keyboard focus.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ScrollText.Focus();//设置为焦点
        }
    }
}
