using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace SystemCommon
{
    /// <summary>
    /// Binds a picture folder (value, relative to the program folder) and a file name (parameter) to
    /// the picture (or its address, for a Uri target); a missing file gives no picture.
    /// </summary>
    public class PathToImgConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var file = Path.Combine(CommonBaseHelper.AppDirectory, value as string ?? "", (parameter as string ?? "").TrimStart('/', '\\'));
            if (!File.Exists(file))
            {
                return null;
            }
            // A BitmapImage's UriSource takes the address itself.
            return targetType == typeof(Uri) ? (object)new Uri(file) : new BitmapImage(new Uri(file));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
