/*
 * Code-behind for the main page; it only loads its XAML layout.
 */
using System.Windows.Controls;
namespace Plugin_LocalGame
{
	public partial class UserControlMain : UserControl
	{
		public UserControlMain()
		{
			this.InitializeComponent();
		}
	}
}
