/*
 * Stacks four text lines for the centre download task. SetItemTitleAndSize sets title and size
 * together, and SetCurrentProgressAndMsg sets progress and message, so each setter overwrites its
 * own pair and leaves the other pair as it was.
 */
using System.Windows.Controls;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// 下载信息栏: the centre task's title, size, progress and message.
    /// </summary>
    public class UCDownLoadItemShowInfo : UserControl
    {
        private readonly TextBlock _title = new TextBlock();
        private readonly TextBlock _size = new TextBlock();
        private readonly TextBlock _progress = new TextBlock();
        private readonly TextBlock _msg = new TextBlock();

        public UCDownLoadItemShowInfo()
        {
            var panel = new StackPanel();
            panel.Children.Add(_title);
            panel.Children.Add(_size);
            panel.Children.Add(_progress);
            panel.Children.Add(_msg);
            Content = panel;
        }

        /// <summary>
        /// The carousel passes an empty size when it has no centre item.
        /// </summary>
        public void SetItemTitleAndSize(string title, string size)
        {
            _title.Text = title;
            _size.Text = size;
        }

        public void SetCurrentProgressAndMsg(string progress, string msg)
        {
            _progress.Text = progress;
            _msg.Text = msg;
        }
    }
}
