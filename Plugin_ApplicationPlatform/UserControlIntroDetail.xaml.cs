/*
 * Shows a title and a body of text passed to the constructor and moves keyboard focus to the
 * ScrollText element once loaded.
 */
using System.Windows;
using System.Windows.Controls;
using SystemData;
using SystemCommon;
using SystemCommon.SysControl;

namespace Plugin_ApplicationPlatform
{
    /// <summary>
    /// UserControlIntroDetail.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlIntroDetail : UserControl
    {
        /// <summary>
        /// With this constructor both texts keep whatever the markup defines.
        /// </summary>
        public UserControlIntroDetail()
        {
            InitializeComponent();
        }

        public UserControlIntroDetail(string title, string content)
        {
            InitializeComponent();

            this.titleTextBlock.Text = title;
            this.txtShowContent.Text = content;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.ScrollText.Focus();
        }
    }
}
