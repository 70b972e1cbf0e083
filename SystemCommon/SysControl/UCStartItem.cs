using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// 星星: one star of a score, filled from the left by SetValue(0..1).
    /// </summary>
    public class UCStartItem : TextBlock
    {
        public UCStartItem()
        {
            Text = "★";
            FontSize = 24;
            SetValue(0);
        }

        /// <summary>
        /// The filled part, 0 (empty) to 1 (full).
        /// </summary>
        public double Value { get; private set; }

        public void SetValue(double value)
        {
            Value = value;
            var brush = new LinearGradientBrush { StartPoint = new Point(0, 0.5), EndPoint = new Point(1, 0.5) };
            brush.GradientStops.Add(new GradientStop(Colors.Gold, value));
            brush.GradientStops.Add(new GradientStop(Colors.Gray, value));
            Foreground = brush;
        }
    }
}
