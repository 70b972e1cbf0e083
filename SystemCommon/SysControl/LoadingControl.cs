/*
 * Provides a busy overlay that appears only while IsActive is true and shows a text set through
 * Message, which defaults to the loading text.
 */
using System.Windows;
using System.Windows.Controls;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// 加载中: a busy overlay with a message, shown while IsActive.
    /// </summary>
    public class LoadingControl : UserControl
    {
        /// <summary>
        /// When false, the overlay collapses, so it takes no layout space and does not cover the
        /// picture.
        /// </summary>
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register("IsActive", typeof(bool), typeof(LoadingControl),
            new PropertyMetadata(false, (d, e) => ((LoadingControl)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        /// <summary>
        /// The callback runs only on a change, so this default must match the TextBlock's starting
        /// text.
        /// </summary>
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(LoadingControl),
            new PropertyMetadata("加载中...", (d, e) => ((LoadingControl)d)._text.Text = (string)e.NewValue));

        private readonly TextBlock _text = new TextBlock { Text = "加载中...", HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };

        public LoadingControl()
        {
            // The control starts collapsed because the IsActive callback does not run for the
            // default false.
            Visibility = Visibility.Collapsed;
            Content = _text;
        }

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }
    }
}
