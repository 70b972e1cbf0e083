using System.Windows.Controls;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// 密码框与屏幕键盘
    /// </summary>
    public static class QwertyPasswordBoxHelper
    {
        /// <summary>
        /// The keyboard types into each password box while it has the focus.
        /// </summary>
        public static void BindPasswordBoxEvent(QwertyKeyboard keyboard, params PasswordBox[] passwordBoxes)
        {
            foreach (var box in passwordBoxes)
            {
                var target = box;
                target.GotFocus += (s, e) => keyboard.Target = target;
            }
        }
    }
}
