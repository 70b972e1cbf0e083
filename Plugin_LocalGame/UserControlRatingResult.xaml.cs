/*
 * Code-behind for the rating-result view; it only loads its XAML layout.
 */
using System.Windows.Controls;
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
