/*
 * Code-behind for a dialog control with no logic of its own; the constructor only loads its
 * XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Plugin_DrabeTor.Dialog
{
    /// <summary>
    /// UserControlDialog_UnRegisterUser.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlDialog_UnRegisterUser : UserControl
    {
        public UserControlDialog_UnRegisterUser()
        {
            this.InitializeComponent();

        }


    }
}
