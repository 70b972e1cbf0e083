/*
 * Builds an on-screen keyboard from four rows of characters. Each key adds its lowercase character
 * to Target, which may be a TextBox or a PasswordBox, and '←' deletes the last character. Each
 * keyboard that loads makes itself Current, so focus handlers elsewhere can find it.
 */
using System.Windows;
using System.Windows.Controls;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// 屏幕键盘: QWERTY keys that type into the text box or password box that had the focus last (Target).
    /// </summary>
    public class QwertyKeyboard : UserControl
    {
        /// <summary>
        /// Each character becomes one key, and '←' acts as backspace. Letters show in uppercase but
        /// are typed in lowercase.
        /// </summary>
        private static readonly string[] Rows = { "1234567890", "QWERTYUIOP", "ASDFGHJKL@", "ZXCVBNM._←" };

        /// <summary>
        /// The keyboard shown last; QwertyTextBox types through it.
        /// </summary>
        public static QwertyKeyboard Current { get; private set; }

        public QwertyKeyboard()
        {
            var panel = new StackPanel();
            foreach (var row in Rows)
            {
                var line = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
                foreach (var c in row)
                {
                    var key = new Button { Content = c.ToString(), MinWidth = 36, Margin = new Thickness(2) };
                    // Each iteration captures its own c, so every key types its own character.
                    key.Click += (s, e) => Type(c);
                    line.Children.Add(key);
                }
                panel.Children.Add(line);
            }
            Content = panel;
            // The keyboard loaded last becomes Current; unloading it does not clear Current.
            Loaded += (s, e) => Current = this;
        }

        /// <summary>
        /// Where the keys type: a TextBox or a PasswordBox.
        /// </summary>
        public Control Target { get; set; }

        private void Type(char c)
        {
            var text = Target as TextBox;
            var password = Target as PasswordBox;
            // Backspace on an empty box does nothing.
            if (c == '←')
            {
                if (text != null && text.Text.Length > 0)
                {
                    text.Text = text.Text.Substring(0, text.Text.Length - 1);
                }
                if (password != null && password.Password.Length > 0)
                {
                    password.Password = password.Password.Substring(0, password.Password.Length - 1);
                }
                return;
            }
            // For example, 'Q' types "q", while digits, '@', '.' and '_' stay as they are.
            var letter = char.ToLowerInvariant(c).ToString();
            if (text != null)
            {
                // Text is always added at the end, whatever the caret position.
                text.Text += letter;
            }
            // A null Target, or one of any other type, receives nothing.
            if (password != null)
            {
                password.Password += letter;
            }
        }
    }
}
