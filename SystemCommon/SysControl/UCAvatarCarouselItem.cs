using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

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
            var file = CacheableImageHelper.GetCacheFileName(cachePath, model.DataItemPicFileUrl);
            Task.Factory.StartNew(() =>
            {
                try
                {
                    if (!File.Exists(file))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(file));
                        using (var client = new WebClient())
                        {
                            client.DownloadFile(model.DataItemPicFileUrl, file);
                        }
                    }
                    Dispatcher.Invoke(new Action(() => _image.Source = new BitmapImage(new Uri(file, UriKind.Absolute))));
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex, model.DataItemPicFileUrl);
                }
            });
        }

        public ModelAvatarDataItem Model { get; private set; }
    }
}
