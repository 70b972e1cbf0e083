/*
 * Code-behind for the no-local-games page; it only loads its XAML layout.
 */
using System.Windows.Controls;
namespace Plugin_LocalGame
{
	public partial class UserControlNoLocalGame : UserControl
	{
		public UserControlNoLocalGame()
		{
			this.InitializeComponent();
		}
	}
}
