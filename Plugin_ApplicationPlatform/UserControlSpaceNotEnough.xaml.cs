/*
 * Only builds the control from its XAML markup through InitializeComponent. It has no fields,
 * constructor arguments or event handlers in code.
 */
using System.Windows;
using System.Windows.Controls;
using SystemData;
using SystemCommon;
using SystemCommon.SysControl;
using SystemData.Model;

namespace Plugin_ApplicationPlatform
{
    /// <summary>
    /// UserControlSpaceNotEnough.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlSpaceNotEnough : UserControl
    {
        public UserControlSpaceNotEnough()
        {
            InitializeComponent();
        }
    }
}
