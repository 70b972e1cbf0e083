using System.Windows;
using System.Windows.Controls;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// 屏幕键盘输入框: a text box that the on-screen keyboard types into while it has the focus.
    /// </summary>
    public class QwertyTextBox : TextBox
    {
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            if (QwertyKeyboard.Current != null)
            {
                QwertyKeyboard.Current.Target = this;
            }
        }
    }
}
