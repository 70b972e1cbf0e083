using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// 图片详情: the large pictures over the whole page, one at a time; Left/Right page through
    /// them, B, Escape or Backspace asks the page to hide them through HideItemAct.
    /// </summary>
    public class PictureDetailView : UserControl
    {
        private readonly Image _image = new Image { Stretch = Stretch.Uniform };
        private List<string> _paths = new List<string>();
        private string _cachePath;
        private int _current;

        /// <summary>隐藏图片</summary>
        public Action HideItemAct { get; set; }

        public PictureDetailView()
        {
            Focusable = true;
            Background = Brushes.Black;
            Content = _image;
        }

        /// <summary>
        /// The pictures to show, kept in cachePath.
        /// </summary>
        public void InitUI(List<string> paths, string cachePath)
        {
            _paths = paths ?? new List<string>();
            _cachePath = cachePath;
        }

        /// <summary>
        /// Shows the picture at path (the first one when it is not among them), at the view's
        /// present size.
        /// </summary>
        public void ReMeasureAndSetCurrentPicture(string path)
        {
            _current = Math.Max(0, _paths.IndexOf(path));
            _image.Width = ActualWidth;
            _image.Height = ActualHeight;
            ShowCurrent();
        }

        private void ShowCurrent()
        {
            if (_current < _paths.Count)
            {
                UCPosterItem.LoadPicture(_image, _cachePath, _paths[_current]);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if ((e.Key == Key.Left && _current > 0) || (e.Key == Key.Right && _current < _paths.Count - 1))
            {
                _current += e.Key == Key.Left ? -1 : 1;
                ShowCurrent();
                e.Handled = true;
            }
            else if (e.Key == Key.B || e.Key == Key.Escape || e.Key == Key.Back)
            {
                if (HideItemAct != null)
                {
                    HideItemAct();
                }
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// The pictures of the page at url (a shop page, ...), whose address is shown under them;
        /// null or "" shows none.
        /// </summary>
        public PictureDetailView(string url) : this()
        {
            if (!string.IsNullOrEmpty(url))
            {
                var address = new TextBlock { Text = url, Foreground = Brushes.White, FontSize = 20, HorizontalAlignment = System.Windows.HorizontalAlignment.Center, Margin = new System.Windows.Thickness(8) };
                var panel = new DockPanel();
                DockPanel.SetDock(address, Dock.Bottom);
                panel.Children.Add(address);
                Content = null;
                panel.Children.Add(_image);
                Content = panel;
            }
        }
    }
}
