using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// 头像选择: one page per category; choosing an avatar (click, A or Enter) hands its item to the caller.
    /// </summary>
    public class UCAvatarCarousel : UserControl
    {
        private readonly TabControl _pages = new TabControl();

        public UCAvatarCarousel()
        {
            Content = _pages;
        }

        /// <summary>
        /// Shows the avatars (one list per category); onChoose gets the chosen item; pictures are cached in cachePath.
        /// </summary>
        public void InitUI(List<List<ModelAvatarDataItem>> lists, Action<UCAvatarCarouselItem> onChoose, string cachePath)
        {
            _pages.Items.Clear();
            foreach (var list in lists.Where(x => x.Count > 0))
            {
                var panel = new WrapPanel();
                foreach (var model in list.OrderBy(x => x.DataItemSortNum))
                {
                    var item = new UCAvatarCarouselItem(model, cachePath);
                    item.Click += (s, e) => onChoose(item);
                    panel.Children.Add(item);
                }
                _pages.Items.Add(new TabItem { Header = list[0].CategoryName, Content = new ScrollViewer { Content = panel } });
            }
            _pages.SelectedIndex = _pages.Items.Count > 0 ? 0 : -1;
        }
    }
}
