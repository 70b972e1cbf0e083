using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// 文字滚动动画: a text wider than the room it has is scrolled sideways so all of it can be read.
    /// </summary>
    public static class TextAnimationHelper
    {
        /// <summary>
        /// Stops sb, then, when tb is wider than width, scrolls tb left by the overflow and back
        /// (over and over when repeat is set); a text that fits stands still.
        /// </summary>
        public static void SetTxtAnimation(TextBlock tb, Storyboard sb, double width, bool repeat = false)
        {
            if (tb == null || sb == null)
            {
                return;
            }
            sb.Stop();
            sb.Children.Clear();
            var transform = new TranslateTransform();
            tb.RenderTransform = transform;
            var overflow = tb.ActualWidth - width;
            if (overflow <= 0)
            {
                return;
            }
            var animation = new DoubleAnimation(0, -overflow, new Duration(TimeSpan.FromSeconds(Math.Max(1, overflow / 40))))
            {
                AutoReverse = true,
                BeginTime = TimeSpan.FromSeconds(1),
                RepeatBehavior = repeat ? RepeatBehavior.Forever : new RepeatBehavior(1)
            };
            Storyboard.SetTarget(animation, tb);
            Storyboard.SetTargetProperty(animation, new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.X)"));
            sb.Children.Add(animation);
            sb.Begin();
        }
    }
}
