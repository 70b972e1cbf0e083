using System;
using System.IO;
using System.Windows;
using System.Windows.Markup;

namespace SystemCommon
{
    /// <summary>
    /// 主题: a theme is a XAML ResourceDictionary file; ChangeTheme puts it into the application's
    /// resources in place of the theme put there before, so DynamicResource keys follow it.
    /// </summary>
    public static class ThemeHelper
    {
        private static ResourceDictionary _current;

        /// <summary>
        /// Loads the theme file themeKey into app; an empty or unreadable theme leaves the resources as they are.
        /// </summary>
        public static void ChangeTheme(Application app, string themeKey)
        {
            if (string.IsNullOrEmpty(themeKey) || !File.Exists(themeKey))
            {
                return;
            }
            try
            {
                ResourceDictionary theme;
                using (var stream = File.OpenRead(themeKey))
                {
                    theme = (ResourceDictionary)XamlReader.Load(stream);
                }
                if (_current != null)
                {
                    app.Resources.MergedDictionaries.Remove(_current);
                }
                app.Resources.MergedDictionaries.Add(theme);
                _current = theme;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, themeKey);
            }
        }
    }
}
