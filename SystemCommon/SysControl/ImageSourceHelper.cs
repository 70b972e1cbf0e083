using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// 图片资源
    /// </summary>
    public static class ImageSourceHelper
    {
        /// <summary>
        /// Shows the image resource of that key (from the element's or the application's resources).
        /// </summary>
        public static void SetResource(Image image, string resourceKey)
        {
            image.Source = image.TryFindResource(resourceKey) as ImageSource;
        }
    }
}
