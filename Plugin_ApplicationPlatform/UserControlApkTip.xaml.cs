/*
 * Code-behind for a WPF UserControl whose constructor only loads its XAML layout through
 * InitializeComponent; it holds no logic of its own.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Plugin_ApplicationPlatform
{
    public partial class UserControlApkTip : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserControlApkTip()
        {
            InitializeComponent();
        }
    }
}
