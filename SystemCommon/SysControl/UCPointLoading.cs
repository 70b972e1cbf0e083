using System.Windows;
using System.Windows.Controls;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// 进度点: "…" while working, then a tick or a cross for the result.
    /// </summary>
    public class UCPointLoading : UserControl
    {
        private readonly TextBlock _text = new TextBlock { Text = "…", VerticalAlignment = VerticalAlignment.Center };

        public UCPointLoading()
        {
            Content = _text;
        }

        public void SetResult(bool isSuccess)
        {
            _text.Text = isSuccess ? "✔" : "✘";
        }
    }
}
