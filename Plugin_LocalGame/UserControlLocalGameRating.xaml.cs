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
			// Done on Loaded rather than in the constructor, because an element not yet in a
			// loaded visual tree cannot take keyboard focus; this lets rating input work without
			// clicking first.
			this.Rating.Focus();
		}
	}
}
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
namespace Plugin_LocalGame
{
	public partial class UserControlRatingResult : UserControl
	{
		public UserControlRatingResult()
		{
			this.InitializeComponent();
		}
	}
}
