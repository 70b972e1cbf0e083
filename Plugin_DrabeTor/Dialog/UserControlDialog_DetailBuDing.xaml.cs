/*
 * Dialog content with no logic of its own; its constructor only loads the layout defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using SystemUtility;

namespace Plugin_DrabeTor.Dialog
{
    /// <summary>
    /// UserControlDialog_DetailBuDing.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlDialog_DetailBuDing : UserControl
    {
        public UserControlDialog_DetailBuDing()
        {
            InitializeComponent();
     
        }
    
    }
}
