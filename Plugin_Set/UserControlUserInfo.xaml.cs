/*
 * Shows a user's name, email and coin count, and sets the avatar from the global user-data
 * context. A stored value is turned into a cached image file path. When the entry is missing, the
 * default avatar resource is used.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Plugin_Set
{
    /// <summary>
    /// 用户信息展示界面
    /// </summary>
    public partial class UserControlUserInfo : UserControl
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserControlUserInfo()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 设置 内容
        /// </summary>
        /// <param name="userName">用户昵称</param>
        /// <param name="email">email</param>
        /// <param name="valvanixQty">lara币数量</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetContent(string userName, string email, int valvanixQty)
        {
            this.txtUserName.Text = userName;
            this.txtEmail.Text = email;
            this.txtValvanixCoinsQty.Text = valvanixQty.ToString();
            // When the global context is null, the avatar is left as it was.
            if (SystemData.Model.Global.Context != null)
            {
                SystemData.Model.UserDataContext data = null;
                if (SystemData.Model.Global.Context.TryGetValue(SystemData.KeyManager.UserDataGroup.GameConfigurationValueSetUserInfo, out data))
                {
                    // An entry that exists but holds a null or empty value also leaves the avatar
                    // unchanged; only a missing entry falls back to the default.
                    if (data != null && !string.IsNullOrEmpty(data.Value))
                    {
                        avatarImage.Source = new BitmapImage(new Uri(SystemCommon.CacheableImageHelper.GetCacheFilePath(SystemCommon.CacheableImageHelper.ImageType.AVATAR, data.Value), UriKind.RelativeOrAbsolute));
                    }
                }
                else
                {
                    SystemCommon.SysControl.ImageSourceHelper.SetResource(avatarImage, "App.Resource.DefaultAvatar");
                }
            }
        }
    }
}
