using System.Windows;
using System.Windows.Controls;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// 开关按钮: a button that is on or off (IsSelected); off is shown dimmed.
    /// </summary>
    public class SelectableButton : Button
    {
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(SelectableButton),
            new PropertyMetadata(false, (d, e) => ((SelectableButton)d).Opacity = (bool)e.NewValue ? 1 : 0.5));

        public SelectableButton()
        {
            Opacity = 0.5;
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }
    }
}
