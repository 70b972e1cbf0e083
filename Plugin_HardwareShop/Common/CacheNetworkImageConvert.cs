/*
 * Loads an image into a WPF Image as a side effect of multi-binding: the first bound value is the
 * source string, the second is the target Image, and both go to CacheableImageHelper.GetImage with
 * a fixed cache folder.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using SystemCommon;

namespace Plugin_HardwareShop.Common
{
    public class CacheNetworkImageConvert : IMultiValueConverter
    {
        #region IMultiValueConverter 成员

        public object Convert(object[] values, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // The indexing assumes at least two bound values; a second value that is not an Image
            // becomes null, which skips the load.
            Image img = values[1] as Image;
            string src = values[0] == null ? null : values[0].ToString();

            if (img != null && !string.IsNullOrWhiteSpace(src))
            {
                CacheableImageHelper.GetImage(img, src, @"Plugin_HardwareShop\NetCache", true, true, null, "");
            }

            // Null is returned even after a load is started, so the binding target itself always
            // receives null.
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, System.Globalization.CultureInfo culture) {
            throw new NotSupportedException();
        }

        #endregion

    }
}
