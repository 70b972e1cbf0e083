/*
 * Builds the control's XAML-defined content and adds no behavior beyond that.
 */
using System.Windows;
using System.Windows.Controls;
using Plugin_Set.Common;
using Plugin_User;
using SystemCommon;
using SystemCommon.SysControl;

namespace Plugin_Set
{
    /// <summary>
    /// UserControlUsrSignOut.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlUsrSignOut : UserControl
    {
        public UserControlUsrSignOut()
        {
            InitializeComponent();
        }
    }
}
