using System.Windows;

namespace SystemCommon
{
    /// <summary>
    /// 屏幕自适应: the size the screens are laid out for, that is the primary screen's size; layouts
    /// drawn for 1920x1080 are scaled by it.
    /// </summary>
    public static class ScreenAutoSizeHelper
    {
        public static double DesignScreenWidth
        {
            get { return SystemParameters.PrimaryScreenWidth; }
        }

        public static double DesignScreenHeight
        {
            get { return SystemParameters.PrimaryScreenHeight; }
        }
    }
}
