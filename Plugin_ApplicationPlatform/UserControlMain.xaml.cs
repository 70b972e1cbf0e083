/*
 * Only builds the control from its XAML markup, so all layout and behaviour come from there, not
 * from code.
 */
using System.Windows;
using System.Windows.Controls;
using SystemData;
using SystemCommon;

namespace Plugin_ApplicationPlatform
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
