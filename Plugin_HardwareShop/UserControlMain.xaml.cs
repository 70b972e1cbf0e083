/*
 * Code-behind for the main view; MainHelper keeps one shared instance, and PluginManager fills its
 * panels.
 */
using System.Windows.Controls;
using Plugin_HardwareShop.Common;

namespace Plugin_HardwareShop
{
    /// <summary>
    /// UserControlMain.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlMain : UserControl
    {
        public UserControlMain()
        {
            InitializeComponent();
        }
    }
}
