using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace SystemCore
{
    /// <summary>
    /// 系统顶部菜单: shows or hides the host's top bar (the element named "SystemTopMenu" in the main
    /// window) with a short fade, then runs the matching completed action; with no such bar the action
    /// runs at once.
    /// </summary>
    public class SystemTopMenu
    {
        public Action ShowMenuCompletedAct { get; set; }

        public Action HideMenuCompletedAct { get; set; }

        public void ShowMenu()
        {
            Fade(1, ShowMenuCompletedAct);
        }

        public void HideMenu()
        {
            Fade(0, HideMenuCompletedAct);
        }

        private static void Fade(double to, Action completed)
        {
            var bar = Application.Current?.MainWindow?.FindName("SystemTopMenu") as UIElement;
            if (bar == null)
            {
                completed?.Invoke();
                return;
            }
            var animation = new DoubleAnimation(to, new Duration(TimeSpan.FromSeconds(0.2)));
            animation.Completed += (s, e) => completed?.Invoke();
            bar.BeginAnimation(UIElement.OpacityProperty, animation);
        }
    }
}
