/*
 * Shows the daily login greeting with the user's name, coin balance and avatar. SetContent picks
 * the message from the balance and then looks up the avatar in the shared Global.Context user
 * data. When a stored avatar value is present, the image comes from the cached file named by that
 * value. A missing entry gives the default icon, and an empty value leaves the avatar unchanged.
 */
namespace Plugin_Set
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Imaging;

    using SystemCommon;
    using SystemCommon.SysControl;
    using SystemData;
    using SystemData.Model;
    using SystemUtility;


    /// <summary>
    /// UserControlLoginMsg.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlLoginMsg : UserControl
    {
        public UserControlLoginMsg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// valvanixCoinQty picks the message. A positive balance shows the daily increment; zero or
        /// negative shows the alternate text.
        /// </summary>
        public void SetContent(string userName, int valvanixCoinQty, int valvanixCoinIncQty)
        {
            this.txtMsg.Text = valvanixCoinQty > 0
                                   ? string.Format(global::Language.Languages.DailyLoginMeassage,
                                                   valvanixCoinIncQty)
                                   : global::Language.Languages.DailyLoginMeassage2;
            this.txtUserName.Text = userName;
            this.txtValvanixCoinsQty.Text = valvanixCoinQty.ToString();

            // Without a global context the avatar is never touched and keeps whatever the XAML
            // set.
            if (Global.Context != null )
            {
                UserDataContext userDataContext = null;
                // Three cases: key found with a non-empty value loads the cached image; key found
                // but null or empty does nothing; key missing sets the default user icon.
                if (
                    Global.Context.TryGetValue
                        (
                            SystemData.KeyManager.UserDataGroup.
                                GameConfigurationValueSetUserInfo,
                            out userDataContext) )
                {
                    if (userDataContext != null &&
                        !string.IsNullOrEmpty(
                            userDataContext.Value))
                    {
                        // The cache helper builds the file path from the user-face cache folder
                        // and the stored value; RelativeOrAbsolute accepts either form of that
                        // path.
                        avatarImage.Source =
                            new BitmapImage(new Uri(
                                                CacheableImageHelper
                                                    .GetCacheFilePath
                                                    (
                                                        SystemData
                                                            .Constant
                                                            .DriversProviderKeyWords
                                                            .
                                                            CacheUserFaceImageFolder,
                                                        userDataContext
                                                            .Value),
                                                UriKind
                                                    .RelativeOrAbsolute));
                    }
                }
                else
                {
                    ImageSourceHelper.SetResource(
                        avatarImage,
                        SystemData.Constant.CommonResources.DefaultUserIcon);
                }

            }
        }
    }
}
