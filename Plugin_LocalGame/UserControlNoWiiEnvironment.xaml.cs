/*
 * Code-behind for the no-emulator page; it only loads its XAML layout.
 */
using System.Windows.Controls;
namespace Plugin_LocalGame
{
	public partial class UserControlNoWiiEnvironment : UserControl
	{
		public UserControlNoWiiEnvironment()
		{
			this.InitializeComponent();
		}
	}
}
