using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// 视频详情: a video over the whole page; B, Escape or Backspace stops it and asks the page to
    /// hide it through HideItemAct.
    /// </summary>
    public class VideoDetailView : UserControl
    {
        private readonly MediaElement _media = new MediaElement { LoadedBehavior = MediaState.Manual, Stretch = Stretch.Uniform };

        /// <summary>隐藏视频</summary>
        public Action HideItemAct { get; set; }

        public VideoDetailView()
        {
            Focusable = true;
            Background = Brushes.Black;
            Content = _media;
        }

        /// <summary>
        /// Plays the video at url.
        /// </summary>
        public void InitUI(string url)
        {
            try
            {
                _media.Source = new Uri(url, UriKind.RelativeOrAbsolute);
                _media.Play();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, url);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.B || e.Key == Key.Escape || e.Key == Key.Back)
            {
                _media.Stop();
                _media.Source = null;
                if (HideItemAct != null)
                {
                    HideItemAct();
                }
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }
    }
}
