using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// 下载轮播: the download tasks side by side (left/right moves), the centre one's details below.
    /// CurrentFocusStatus: true while the carousel has the focus (items full size), false when not, null before the first choice.
    /// </summary>
    public class UCDownLoadCarousel : UserControl
    {
        private readonly ListBox _list = new ListBox();
        private List<ModelDownLoadCarouselItem> _items = new List<ModelDownLoadCarouselItem>();

        /// <summary>
        /// 当前项信息
        /// </summary>
        public UCDownLoadItemShowInfo _ucItemShowInfo = new UCDownLoadItemShowInfo();

        public UCDownLoadCarousel()
        {
            var factory = new FrameworkElementFactory(typeof(StackPanel));
            factory.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            _list.ItemsPanel = new ItemsPanelTemplate(factory);
            _list.SelectionChanged += (s, e) => ShowCenter();
            var panel = new DockPanel();
            DockPanel.SetDock(_ucItemShowInfo, Dock.Bottom);
            panel.Children.Add(_ucItemShowInfo);
            panel.Children.Add(_list);
            Content = panel;
            Focusable = true;
        }

        /// <summary>
        /// The focus goes on to the list, where left/right move.
        /// </summary>
        protected override void OnGotKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (e.NewFocus == this)
            {
                _list.Focus();
            }
        }

        public string DefaultCenterTitle { get; set; }

        public string DefaultLeftTitle { get; set; }

        public string DefaultRightTitle { get; set; }

        public bool? CurrentFocusStatus { get; private set; }

        /// <summary>
        /// Shows these tasks, the first one in the centre, at the size of focusStatus.
        /// </summary>
        public void InitUI(List<ModelDownLoadCarouselDataItem> data, bool? focusStatus)
        {
            _items = data.Select(x => new ModelDownLoadCarouselItem { UCItem = new UCDownLoadCarouselItem(x) }).ToList();
            _list.ItemsSource = _items.Select(x => x.UCItem).ToList();
            _list.SelectedIndex = _items.Count > 0 ? 0 : -1;
            if (focusStatus != null)
            {
                SetUIItemScaleByFocusStatus(focusStatus.Value);
            }
            ShowCenter();
        }

        public List<ModelDownLoadCarouselItem> GetCarouselItem()
        {
            return _items;
        }

        /// <summary>
        /// The centre (chosen) item, or null when there are none.
        /// </summary>
        public ModelDownLoadCarouselItem GetCenterCarouselItem()
        {
            return _list.SelectedIndex < 0 || _list.SelectedIndex >= _items.Count ? null : _items[_list.SelectedIndex];
        }

        /// <summary>
        /// Full size with the focus, smaller without.
        /// </summary>
        public void SetUIItemScaleByFocusStatus(bool isFocused)
        {
            CurrentFocusStatus = isFocused;
            var scale = isFocused ? 1.0 : 0.8;
            _list.LayoutTransform = new ScaleTransform(scale, scale);
        }

        private void ShowCenter()
        {
            var item = GetCenterCarouselItem();
            if (item == null)
            {
                _ucItemShowInfo.SetItemTitleAndSize(DefaultCenterTitle, "");
            }
            else
            {
                _ucItemShowInfo.SetItemTitleAndSize(item.UCItem.Model.DataItemTitle, item.UCItem.Model.DataItemFileSize);
            }
        }
    }
}
