/*
 * A WPF user control that puts keyboard focus on its Rating element once the control loads.
 */
using System.Windows;
using System.Windows.Controls;
namespace Plugin_LocalGame
{
	public partial class UserControlLocalGameRating : UserControl
	{
		public UserControlLocalGameRating()
		{
			this.InitializeComponent();
		}
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			// Focus is set here, not in the constructor, because elements can only take focus once
			// loaded.
			this.Rating.Focus();
		}
	}
}
