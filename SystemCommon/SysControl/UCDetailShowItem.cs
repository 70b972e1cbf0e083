/*
 * Builds one fixed 240×135 tile. A picture item shows its image through the shared poster picture
 * loader, and any other type shows a ▶ with its index number. SetSelected then enlarges and
 * brightens the chosen tile without moving its neighbours.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// 详情展示项: one thumbnail of a UCDetailShow strip: a picture, or a video's numbered tile.
    /// </summary>
    public class UCDetailShowItem : UserControl
    {
        public ModelDetailShowDataItem ItemData { get; private set; }

        public UCDetailShowItem(ModelDetailShowDataItem data)
        {
            ItemData = data;
            Width = 240;
            Height = 135;
            Margin = new Thickness(8);
            // The origin is the centre, so SetSelected's 1.1 scale grows the tile evenly on every
            // side instead of from its top-left corner.
            RenderTransformOrigin = new Point(0.5, 0.5);
            var grid = new Grid { Background = new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0)) };
            if (data.DataItemType == DetailShowItemType.Picture)
            {
                var image = new Image { Stretch = Stretch.UniformToFill };
                grid.Children.Add(image);
                UCPosterItem.LoadPicture(image, data.CachePath, data.DataItemFileURL);
            }
            else
            {
                grid.Children.Add(new TextBlock { Text = "▶ " + data.DataItemIndexNum, Foreground = Brushes.White, FontSize = 32, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center });
            }
            Content = grid;
        }

        public void SetSelected(bool selected)
        {
            // This is a RenderTransform, not a LayoutTransform, so the enlarged tile spills over
            // its margin instead of pushing the strip's other tiles aside.
            RenderTransform = new ScaleTransform(selected ? 1.1 : 1, selected ? 1.1 : 1);
            Opacity = selected ? 1 : 0.7;
        }
    }
}
