using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// 文字滚动: a text wider than its room scrolls to and fro.
    /// </summary>
    public static class TextAnimationHelper
    {
        /// <summary>
        /// Scrolls tb when it is wider than width (else stops); sb is the storyboard to use (a new one when null).
        /// </summary>
        public static void SetTxtAnimation(TextBlock tb, Storyboard sb, double width, bool autoReverse)
        {
            if (tb == null)
            {
                return;
            }
            var transform = tb.RenderTransform as TranslateTransform;
            if (transform == null)
            {
                tb.RenderTransform = transform = new TranslateTransform();
            }
            if (sb != null)
            {
                sb.Stop(tb);
            }
            tb.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            var overflow = tb.DesiredSize.Width - width;
            if (overflow <= 0)
            {
                transform.X = 0;
                return;
            }
            sb = sb ?? new Storyboard();
            sb.Children.Clear();
            var animation = new DoubleAnimation(0, -overflow, TimeSpan.FromSeconds(overflow / 30 + 1)) { AutoReverse = autoReverse, RepeatBehavior = RepeatBehavior.Forever };
            Storyboard.SetTarget(animation, tb);
            Storyboard.SetTargetProperty(animation, new PropertyPath("RenderTransform.X"));
            sb.Children.Add(animation);
            sb.Begin(tb, true);
        }

        /// <summary>
        /// Scrolls tb in one direction only, starting over at its end.
        /// </summary>
        public static void SetTxtAnimation(TextBlock tb, Storyboard sb, double width)
        {
            SetTxtAnimation(tb, sb, width, false);
        }
    }
}
