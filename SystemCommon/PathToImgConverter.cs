using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace SystemCommon
{
    /// <summary>
    /// Binds a picture folder (value, relative to the program folder) and a file name (parameter) to
    /// the picture; a missing file gives no picture.
    /// </summary>
    public class PathToImgConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var file = Path.Combine(CommonBaseHelper.AppDirectory, value as string ?? "", (parameter as string ?? "").TrimStart('/', '\\'));
            return File.Exists(file) ? new BitmapImage(new Uri(file)) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
