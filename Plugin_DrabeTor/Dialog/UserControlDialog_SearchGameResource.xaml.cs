/*
 * Downloads a text list from a URL, splits it into entries and lists the ones ending in ".torrent"
 * in a list box. The user can pick an entry with button A, the A or Enter key on an item, or a
 * click on an item's button. Each of these stores the entry's URL in Torrent, but only the click
 * also runs CallBack. When an item's button gets focus, its URL is shown in btAddress, and any
 * size change there restarts the scrolling text animation on one shared storyboard.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Plugin_DrabeTor.Model;
using System.Net;
using SystemCommon;
using SystemCommon.SysControl;

namespace Plugin_DrabeTor.Dialog
{
    /// <summary>
    /// UserControlDialog_SearchGameResource.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlDialog_SearchGameResource : UserControl
    {
        /// <summary>
        /// Starts as an empty string and holds the URL of the most recent choice.
        /// </summary>
        public string Torrent { get; set; }
        private string _url;
        /// <summary>
        /// Optional; it is invoked only from FileItemClick, after Torrent is set.
        /// </summary>
        public Action CallBack { get; set; }
        private Storyboard _sbTorrent;
        public List<ModelGameResource> Games { get; set; }

        public UserControlDialog_SearchGameResource(string url = "",Action action=null)
        {
            this.InitializeComponent();
            this._sbTorrent = new Storyboard();

            _url = url;
            Torrent = "";
            this.CallBack = action;
            this.Loaded += UserControlDialog_SearchGameResource_Loaded;
        }

        /// <summary>
        /// WebClient raises this on the context that started the download, which is the UI thread
        /// from the Loaded handler, so controls are touched directly here.
        /// </summary>
        private void client_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            Games = new List<ModelGameResource>();
            this.ucLoading.IsActive = false;
            if (e.Error == null && !e.Cancelled && !String.IsNullOrEmpty(e.Result))
            {
                // Backslashes become forward slashes before the split on '@'. For example,
                // "a\x.torrent@b/y.txt" gives two entries, and only "a/x.torrent" is kept.
                string[] urls = e.Result.Replace("\\", "/").Split('@');
                if (urls.Length > 0)
                {
                    for (int i = 0; i < urls.Length; i++)
                    {
                        // An entry with no '.' makes LastIndexOf return -1, so the whole entry is
                        // compared. The check ignores case, so "X.TORRENT" is kept. The name uses
                        // i + 1, so numbers follow positions in the full split and skipped entries
                        // leave gaps.
                        if (urls[i].Substring(urls[i].LastIndexOf(".") + 1).ToLowerInvariant() == "torrent")
                        {
                            Games.Add(new ModelGameResource()
                            {
                                Name = "种子文件  " + (i + 1).ToString(),
                                Url = urls[i]
                            });
                        }
                    }
                    // Set even when no entry matched, which shows an empty list.
                    this.resourceListBox.ItemsSource = this.Games;

                    // Returns null when the list is empty or its container is not yet generated;
                    // then no item gets focus.
                    var listBoxItem = this.resourceListBox.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
                    if (listBoxItem != null)
                        listBoxItem.Focus();
                }
            }
            else
            {
                // Reached on a download error, cancellation or empty result; Games is already an
                // empty list.
                SystemCommon.DialogHelper.Alert("暂无资源！");
            }
        }

        private void UserControlDialog_SearchGameResource_Loaded(object sender, RoutedEventArgs e)
        {
            // An empty URL shows the alert without any request, and Games stays null.
            if (!string.IsNullOrEmpty(_url))
            {
                this.ucLoading.IsActive = true;
                WebClient client = new WebClient();
                client.DownloadStringCompleted += client_DownloadStringCompleted;
                client.DownloadStringAsync(new Uri(_url));
            }
            else
            {
                SystemCommon.DialogHelper.Alert("暂无资源！");
            }
        }

        /// <summary>
        /// Uses the list box selection and leaves CallBack uncalled.
        /// </summary>
        private void btnA_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SystemCommon.SysAudio.Config);
            if (this.resourceListBox.SelectedItem is ModelGameResource)
            {
                ModelGameResource gameResource = this.resourceListBox.SelectedItem as ModelGameResource;

                this.Torrent = gameResource.Url;
            }
        }

        private void btnB_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SystemCommon.SysAudio.Config);
        }

        /// <summary>
        /// Handles the A and Enter keys on an item container; this sets Torrent but does not run
        /// CallBack.
        /// </summary>
        private void ResourceItemKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.A || e.Key == Key.Enter)
            {
                ListBoxItem listBoxItem = sender as ListBoxItem;
                if (listBoxItem != null)
                {
                    AudioHelper.Play(SystemCommon.SysAudio.Config);
                    ModelGameResource gameResource = listBoxItem.DataContext as ModelGameResource;
                    if (gameResource != null)
                    {
                        this.Torrent = gameResource.Url;
                    }
                }
            }
        }

        private void ResourceItemSelected(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Torrent is set before CallBack runs, so the callback can read the chosen URL.
        /// </summary>
        private void FileItemClick(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SystemCommon.SysAudio.Config);
            Button btn = sender as Button;
            if (btn != null)
            {
                ModelGameResource gameResource = btn.DataContext as ModelGameResource;
                if (gameResource != null)
                {
                    this.Torrent = gameResource.Url;

                    if (CallBack!=null)
                    {
                        CallBack();
                    }
                }
            }
        }

        /// <summary>
        /// Shows the URL of whichever item button has focus, and this can differ from the list box
        /// selection.
        /// </summary>
        private void Btn_GotFocus(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                ModelGameResource gameResource = btn.DataContext as ModelGameResource;
                if (gameResource != null)
                {
                    this.btAddress.Text = gameResource.Url;
                }
            }
        }

        private void btAddress_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Passes the same _sbTorrent storyboard on every resize, so the animation is driven by
            // one storyboard instance.
            TextAnimationHelper.SetTxtAnimation(this.btAddress, this._sbTorrent, 508);
        }
    }
}
