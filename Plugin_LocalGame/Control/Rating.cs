/*
 * Draws a rating as a row of five stars: the Value setter clamps to 1–5 and lights that many
 * stars, and star clicks and arrow keys both go through it.
 */
using System.Windows.Controls;
using System.Windows.Input;
using SystemCommon.SysControl;

namespace Plugin_LocalGame.Control
{
    /// <summary>
    /// 评分: five stars; Left/Right (or a click on a star) set Value from 1 to 5.
    /// </summary>
    public class Rating : StackPanel
    {
        private int _value;

        public Rating()
        {
            Orientation = Orientation.Horizontal;
            // Without focus the panel would not receive the Left/Right keys handled in OnKeyDown.
            Focusable = true;
            for (int i = 1; i <= 5; i++)
            {
                var star = new UCStartItem { Tag = i };
                star.MouseLeftButtonUp += (s, e) => Value = (int)((UCStartItem)s).Tag;
                Children.Add(star);
            }
            Value = 5;
        }

        /// <summary>
        /// 星级 1-5
        /// </summary>
        public int Value
        {
            get { return _value; }
            set
            {
                // Out-of-range steps are absorbed: Left at 1 gives 0, stored as 1; Right at 5
                // gives 6, stored as 5.
                _value = value < 1 ? 1 : value > 5 ? 5 : value;
                // Value 3 lights stars 0–2 and clears 3–4.
                for (int i = 0; i < Children.Count; i++)
                {
                    ((UCStartItem)Children[i]).SetValue(i < _value ? 1 : 0);
                }
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                Value += e.Key == Key.Left ? -1 : 1;
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }
    }
}
