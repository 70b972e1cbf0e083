using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// 海报: one poster of a poster row, its picture (kept in the row's image cache folder), number,
    /// title and score.
    /// </summary>
    public class UCPosterItem : UserControl
    {
        private readonly Image _image = new Image { Stretch = Stretch.UniformToFill };

        public ModelCarouselDataItem Model { get; private set; }

        public UCPosterItem(ModelCarouselDataItem model, PosterType type, string cachePath, bool showTitle)
        {
            Model = model;
            Width = type == PosterType.Poster ? 200 : 320;
            Height = type == PosterType.Poster ? 280 : 180;
            Margin = new Thickness(10);
            RenderTransformOrigin = new Point(0.5, 0.5);
            var grid = new Grid();
            grid.Children.Add(_image);
            var text = new TextBlock
            {
                Text = showTitle ? string.Format("{0}. {1}  {2:0.0}", model.DataItemIndexNum, model.DataItemTitle, model.DataItemScoreNum) : "",
                Foreground = Brushes.White,
                Background = new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0)),
                VerticalAlignment = VerticalAlignment.Bottom,
                TextTrimming = TextTrimming.CharacterEllipsis
            };
            grid.Children.Add(text);
            Content = grid;
            LoadPicture(_image, cachePath, model.DataItemPicFileURL);
            if (string.IsNullOrEmpty(model.DataItemPicFileURL) && !string.IsNullOrEmpty(model.DataItemPicFileDefaultResourceKey))
            {
                _image.Source = TryFindResource(model.DataItemPicFileDefaultResourceKey) as ImageSource;
            }
        }

        /// <summary>
        /// Shows the cached copy of url, or downloads it into the cache folder first.
        /// </summary>
        public static void LoadPicture(Image image, string cachePath, string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            CacheableImageHelper.GetImage(image, url, cachePath ?? "cache", true, true, image.Source, "UCPosterItem");
        }

        /// <summary>
        /// The chosen poster of a focused row stands out a little larger.
        /// </summary>
        public void SetSelected(bool selected)
        {
            RenderTransform = new ScaleTransform(selected ? 1.1 : 1, selected ? 1.1 : 1);
            Opacity = selected ? 1 : 0.8;
        }

        private Image _flag;

        /// <summary>
        /// Marks the poster installed (flag) or not, with the image resource PicType.已下载 or 未安装.
        /// </summary>
        public void UpdateFlag(bool flag, PosterType type)
        {
            Model.Flag = flag;
            if (_flag == null)
            {
                _flag = new Image { Width = 48, Height = 48, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top };
                ((Grid)Content).Children.Add(_flag);
            }
            _flag.Source = TryFindResource((flag ? PicType.已下载 : PicType.未安装).ToString()) as ImageSource;
        }
    }
}
