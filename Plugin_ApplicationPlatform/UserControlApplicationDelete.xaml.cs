/*
 * Code-behind for a second WPF UserControl; its constructor only loads the XAML layout through
 * InitializeComponent, with no logic of its own.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Plugin_ApplicationPlatform
{
    public partial class UserControlApplicationDelete : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserControlApplicationDelete()
        {
            InitializeComponent();
        }
    }
}
