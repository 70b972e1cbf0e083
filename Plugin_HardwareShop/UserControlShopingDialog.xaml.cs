/*
 * Code-behind for the shopping dialog view; its constructor only loads the layout defined in XAML.
 */
using System.Windows.Controls;

namespace Plugin_HardwareShop
{
    /// <summary>
    /// UserControlShopingDialog.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlShopingDialog : UserControl
    {
        public UserControlShopingDialog()
        {
            InitializeComponent();
        }
    }
}
