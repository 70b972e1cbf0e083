/*
 * Shows a login-failure message with an optional error detail; SetContent fills both text blocks.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Plugin_Set
{
    /// <summary>
    /// 登录失败提示界面
    /// </summary>
    public partial class UserControlUsrLoginfailure : UserControl
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserControlUsrLoginfailure()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 设置 内容
        /// </summary>
        /// <param name="strMsg">说明</param>
        /// <param name="errorMsg">错文字</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetContent(string strMsg, string errorMsg = null)
        {
            txtBlock.Text = strMsg;
            // Calling with only a message passes null here, which clears any earlier error text.
            txtErrorMsg.Text = errorMsg;
        }
    }
}
