/*
 * Shows one application's name, size, icon and install state, then fetches its detail on a
 * background task when the control loads and fills in version, introduction and developer text.
 * The argument constructor decides which buttons show and which state picture appears from the
 * local AppInfo. The Loaded handler uses the id stored there to fetch the detail, stores the
 * result in Model and compares its version with the local copy. Every control change made from the
 * background task goes back to the UI thread through Dispatcher.Invoke.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using SystemData;
using SystemCommon;
using SystemCommon.SysControl;
using System.Threading.Tasks;
using System.Windows.Threading;
using SystemData.Model;

namespace Plugin_ApplicationPlatform
{
    /// <summary>
    /// UserControlApplicationOperation.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlApplicationOperation : UserControl
    {
        /// <summary>
        /// When this stays empty, the Loaded handler skips the detail fetch entirely.
        /// </summary>
        private string _id = "";//应用id
        private AppInfo _localModel;//本地应用对象

        /// <summary>
        /// This constructor neither creates Model nor subscribes to Loaded, so no detail is ever
        /// fetched for such an instance.
        /// </summary>
        public UserControlApplicationOperation()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null model means the application has no local copy and is shown as not installed.
        /// </summary>
        public UserControlApplicationOperation(string id, string name, string size, string url, AppInfo model = null)
        {
            InitializeComponent();

            // An empty detail object keeps Model non-null until the Loaded fetch replaces it.
            Model = new Model.ModelApplicationDetail();
            this.Loaded += UserControlApplicationOperation_Loaded;
            appName.Text = name;
            // The resource string is appended as a suffix, so size should be a bare number.
            appSize.Text = size + ResourceTool.GetResourceString(ContainsString.String_2278);
            _id = id;
            _localModel = model;
            if (!String.IsNullOrEmpty(url))
            {
                appImage.Source = new BitmapImage(new Uri(url, UriKind.RelativeOrAbsolute));
            }
            // A local copy flagged ToBeDelete is handled the same as no local copy.
            if (_localModel != null && !_localModel.ToBeDelete)//已下载应用
            {
                imageFlag.Source = this.TryFindResource(PicType.已下载.ToString()) as BitmapImage;
                // A file name with this resource prefix gets the other start label, and its delete
                // and navigation buttons are hidden.
                if (!String.IsNullOrEmpty(_localModel.FileName) && _localModel.FileName.StartsWith(ResourceTool.GetResourceString(ContainsString.String_2334)))
                {
                    startUpBtn.Content = ResourceTool.GetResourceString(ContainsString.String_2348);
                    deleteBtn.Visibility = Visibility.Hidden;
                    naviBtn.Visibility = Visibility.Hidden;
                }
                else
                {
                    naviBtn.Visibility = Visibility.Visible;
                }
                // This runs for both branches, so a hidden navigation button still gets its
                // enabled state from the package name.
                naviBtn.IsEnabled = !String.IsNullOrEmpty(_localModel.PackageName);
            }
            else
            {
                imageFlag.Source = this.TryFindResource(PicType.未安装.ToString()) as BitmapImage;
                naviBtn.Visibility = Visibility.Hidden;
            }
        }

        private void UserControlApplicationOperation_Loaded(object sender, RoutedEventArgs e)
        {
            startUpBtn.Focus();
            // The fetch runs off the UI thread so the control stays responsive while the loading
            // indicator spins.
            Task.Factory.StartNew(() =>
            {
                if (!String.IsNullOrEmpty(_id))
                {
                    try
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            ucLoading.IsActive = true;
                        }));
                        this.Model = Service.ServiceApplicationDetail.GetModelApplicationDetail(_id);
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            ucLoading.IsActive = false;
                            // Only an empty error message counts as success, and all three fields
                            // come from the first entry of p.
                            if (this.Model.ErrorMsg == "")
                            {
                                this.appVersion.Text = this.Model.info.p[0].yybbh;
                                this.appIntroduce.Text = this.Model.info.p[0].yyjs;
                                this.appDeveloper.Text = this.Model.info.p[0].yykfzjs;

                                // Any difference counts, including a remote version older than the
                                // local one, and no alert shows when there is no local copy.
                                if (_localModel != null && _localModel.Version != this.Model.info.p[0].yybbh)
                                {
                                    DialogHelper.Alert(appName.Text + ResourceTool.GetResourceString(ContainsString.String_2564), null);
                                }
                            }
                        }));
                    }
                    catch (Exception ex)
                    {
                        // Failures are logged and end the loading. The detail fields keep their initial text.
                        LogHelper.Error(ex, "");
                        this.Dispatcher.Invoke(new Action(() => ucLoading.IsActive = false));
                    }
                }
            });
        }

        /// <summary>
        /// Only the left and right arrows play the sound, and the event is not marked handled, so
        /// it still reaches other handlers.
        /// </summary>
        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Right || e.Key == Key.Left)
                AudioHelper.Play(SysAudio.AddRemove, false);
        }

        public Model.ModelApplicationDetail Model { get; set; }
    }
}
