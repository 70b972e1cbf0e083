using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// 头像项: an avatar button; the picture is fetched once into the cache folder and shown from there.
    /// </summary>
    public class UCAvatarCarouselItem : Button
    {
        private readonly Image _image = new Image { Width = 96, Height = 96 };

        public UCAvatarCarouselItem(ModelAvatarDataItem model, string cachePath)
        {
            Model = model;
            Margin = new Thickness(6);
            ToolTip = model.DataItemTitle;
            Content = _image;
            if (!string.IsNullOrEmpty(model.DataItemPicFileDefaultResourceKey))
            {
                _image.Source = TryFindResource(model.DataItemPicFileDefaultResourceKey) as ImageSource;
            }
            CacheableImageHelper.GetImage(_image, model.DataItemPicFileUrl, cachePath, true, true, _image.Source, "UCAvatarCarouselItem");
        }

        public ModelAvatarDataItem Model { get; private set; }
    }
}
