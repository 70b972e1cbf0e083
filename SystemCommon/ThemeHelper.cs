using System;
using System.IO;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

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
    
        /// <summary>
        /// 插件主题色: the brush of the colour named pluginTheme (e.g. "DarkSlateGray"), also put into the
        /// application's resources as PluginThemeBrush for the plug-in's page; null for an unknown name.
        /// </summary>
        public static Brush GetPluginTheme(string pluginTheme)
        {
            Brush brush = null;
            try
            {
                brush = (Brush)new BrushConverter().ConvertFromString(pluginTheme);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, pluginTheme);
            }
            if (brush != null && Application.Current != null)
            {
                Application.Current.Resources["PluginThemeBrush"] = brush;
            }
            return brush;
        }
    }
}
