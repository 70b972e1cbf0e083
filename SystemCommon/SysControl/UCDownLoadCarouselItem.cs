/*
 * Shows one download task as a column: poster, title, and two text lines that the owner updates
 * later, the state through SetCurrentStatus and the remaining time through SetTipInfo. The
 * constructor shows the model's state at once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// 下载轮播项: a task's poster, title, state and remaining time.
    /// </summary>
    public class UCDownLoadCarouselItem : UserControl
    {
        private readonly TextBlock _status = new TextBlock();
        private readonly TextBlock _tip = new TextBlock();

        public UCDownLoadCarouselItem(ModelDownLoadCarouselDataItem model)
        {
            Model = model;
            var panel = new StackPanel { Width = 160, Margin = new Thickness(8) };
            var poster = new Image { Height = 200 };
            // A malformed picture URL makes the Uri constructor throw. The error is logged and the
            // poster is left blank, so the tile is still built.
            try
            {
                if (!string.IsNullOrEmpty(model.DataItemPicFileURL))
                {
                    poster.Source = new BitmapImage(new Uri(model.DataItemPicFileURL, UriKind.RelativeOrAbsolute));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, model.DataItemPicFileURL);
            }
            panel.Children.Add(poster);
            panel.Children.Add(new TextBlock { Text = model.DataItemTitle, TextTrimming = TextTrimming.CharacterEllipsis });
            panel.Children.Add(_status);
            panel.Children.Add(_tip);
            Content = panel;
            SetCurrentStatus(model.DownLoadStatus);
        }

        public ModelDownLoadCarouselDataItem Model { get; private set; }

        public void SetCurrentStatus(DownLoadItemStatus status)
        {
            _status.Text = status.ToString();
        }

        /// <summary>
        /// Shows the remaining time, or msg when there is none.
        /// </summary>
        public void SetTipInfo(TimeSpan? remaining, string msg)
        {
            // Hours come from TotalHours, so times over a day don't wrap: 26h 5m 9s gives
            // "26:05:09". A null time shows only msg.
            _tip.Text = remaining == null ? msg : "剩余 " + ((int)remaining.Value.TotalHours).ToString("00") + remaining.Value.ToString(@"\:mm\:ss") + " " + msg;
        }
    }
}
