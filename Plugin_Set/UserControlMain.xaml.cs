/*
 * Main settings view; all of its content and behavior come from its XAML.
 */
namespace Plugin_Set
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Effects;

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
