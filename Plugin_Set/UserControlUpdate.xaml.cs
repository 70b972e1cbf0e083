using Plugin_Set.Service;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Plugin_Set
{
    /// <summary>
    /// 更新用户控件
    /// </summary>
    public partial class UserControlUpdate : UserControl
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="currentVersion">当前版本</param>
        /// <param name="latestVersion">最新版本</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserControlUpdate(string currentVersion = "", string latestVersion = "")
        {
            this.InitializeComponent();
            this.Loaded += UserControlUpdate_Loaded;
            currentVersionText.Text = currentVersion;
            latestVersionText.Text = latestVersion;
            // Unless the two strings are equal (both empty by default), both must parse as
            // System.Version (e.g. "1.2.3"), or the constructor throws. If the current version is
            // equal or newer, only btnB shows; if it is older, only btnA shows.
            if (currentVersion == latestVersion || new Version(currentVersion) >= new Version(latestVersion))
            {
                btnA.Visibility = System.Windows.Visibility.Collapsed;
                btnB.Visibility = Visibility.Visible;
            }
            else
            {
                btnB.Visibility = System.Windows.Visibility.Collapsed;
                btnA.Visibility = Visibility.Visible;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void UserControlUpdate_Loaded(object sender, RoutedEventArgs e)
        {
            // The server lookup runs off the UI thread. The image is set through the Dispatcher
            // because WPF elements belong to their UI thread.
            Task.Factory.StartNew(() =>
                {
                    var model = ServiceServerURL.GetServerURL();
                    this.Dispatcher.Invoke(new Action(() =>
                        {
                            // A null model or info leaves the image empty.
                            if (model != null && model.info != null)
                            {
                                this.versionImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(model.info.VersionUrl, UriKind.RelativeOrAbsolute));
                            }
                        }));
                });
        }
    }
}
