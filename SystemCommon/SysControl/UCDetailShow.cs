using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// 详情展示: the strip of videos and pictures of a detail page, in their number order; Left/Right
    /// choose, A or Enter (or a click) opens the chosen one through ShowItemAct.
    /// </summary>
    public class UCDetailShow : UserControl
    {
        private readonly StackPanel _panel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
        private int _selected;
        private bool _focused;

        /// <summary>打开展示项</summary>
        public Action<ModelDetailShowItem> ShowItemAct { get; set; }

        public UCDetailShow()
        {
            Focusable = true;
            FocusVisualStyle = null;
            Content = _panel;
        }

        private List<UCDetailShowItem> Items
        {
            get { return _panel.Children.OfType<UCDetailShowItem>().ToList(); }
        }

        /// <summary>
        /// 初始化 with the items; focus shows the strip focused at once.
        /// </summary>
        public void InitUI(List<ModelDetailShowDataItem> list, bool focus)
        {
            _panel.Children.Clear();
            foreach (var data in list.OrderBy(x => x.DataItemIndexNum))
            {
                var item = new UCDetailShowItem(data);
                item.MouseLeftButtonUp += (s, e) =>
                {
                    _selected = Items.IndexOf(item);
                    ShowItemDetail();
                };
                _panel.Children.Add(item);
            }
            _selected = 0;
            SetFocus(focus);
        }

        public void SetSelfFocus()
        {
            Focus();
            SetFocus(true);
        }

        /// <summary>
        /// Shows the strip focused (the chosen item larger) or not.
        /// </summary>
        public void SetFocus(bool focus)
        {
            _focused = focus;
            var items = Items;
            for (int i = 0; i < items.Count; i++)
            {
                items[i].SetSelected(focus && i == _selected);
            }
        }

        /// <summary>
        /// Opens the chosen item through ShowItemAct.
        /// </summary>
        public void ShowItemDetail()
        {
            var items = Items;
            if (_selected < items.Count && ShowItemAct != null)
            {
                ShowItemAct(new ModelDetailShowItem { ucItem = items[_selected] });
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            var count = Items.Count;
            if ((e.Key == Key.Left && _selected > 0) || (e.Key == Key.Right && _selected < count - 1))
            {
                _selected += e.Key == Key.Left ? -1 : 1;
                SetFocus(_focused);
                e.Handled = true;
            }
            else if (e.Key == Key.A || e.Key == Key.Enter)
            {
                ShowItemDetail();
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }
    }
}
