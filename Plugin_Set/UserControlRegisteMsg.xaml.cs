/*
 * Fills text boxes with the given account values and shows a coin message only for a nonzero
 * count. It sets the avatar from a global context entry: a cached image path when the entry has
 * text, or a resource image when the entry is missing.
 */
using SystemCommon;
using SystemCommon.SysControl;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Plugin_Set
{
	public partial class UserControlRegisteMsg : UserControl
	{
		public UserControlRegisteMsg()
		{
			InitializeComponent();
		}

		public void SetContent(string userName, string password, string email, int valvanixCoinQty)
		{
			txtPassword.Text = password;
			txtEmail.Text = email;
			txtUserName.Text = userName;
			txtValvanixCoinsQty.Text = valvanixCoinQty.ToString();
			// A count of 0 gives null, so the message stays empty.
			txtMsg.Text = ((valvanixCoinQty == 0) ? null : string.Format(StringX.S_10092, valvanixCoinQty));
			if (SystemData.Model.Global.Context != null)
			{
				if (SystemData.Model.Global.Context.TryGetValue(StringX.S_9114, out var value))
				{
					// If the entry is present but empty, the avatar is left unchanged.
					if (value != null && !string.IsNullOrEmpty(value.Value))
					{
						avatarImage.Source = new BitmapImage(new Uri(CacheableImageHelper.GetCacheFilePath(StringX.S_9130, value.Value), UriKind.RelativeOrAbsolute));
					}
				}
				else
				{
					ImageSourceHelper.SetResource(avatarImage, StringX.R_9176);
				}
			}
		}
	}
}
