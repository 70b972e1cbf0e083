using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// 海报行: what UCPosterCarousel and UCPosterNotCarousel share: a row of posters, one of them
    /// chosen, moved with Left/Right; A or Enter (or a click) opens the chosen one.
    /// </summary>
    public abstract class UCPosterRow : UserControl
    {
        protected readonly StackPanel Panel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };

        /// <summary>the items the row holds</summary>
        protected List<ModelCarouselDataItem> Data = new List<ModelCarouselDataItem>();

        /// <summary>index in Data of the chosen item</summary>
        protected int Selected;

        protected PosterType Type = PosterType.Poster;

        protected bool ShowTitle = true;

        /// <summary>图片缓存目录</summary>
        public string ImageCachePath { get; set; }

        /// <summary>the text shown in the middle of an empty row</summary>
        public string DefaultCenterTitle { get; set; }

        public string DefaultLeftTitle { get; set; }

        public string DefaultRightTitle { get; set; }

        /// <summary>true while the row shows itself focused, false when not, null before either</summary>
        public bool? CurrentFocusStatus { get; protected set; }

        /// <summary>打开海报详情</summary>
        public Action<UCPosterItem> ShowItemDetailAct { get; set; }

        protected UCPosterRow()
        {
            Focusable = true;
            FocusVisualStyle = null;
            Content = Panel;
        }

        /// <summary>the items on show, in order</summary>
        protected abstract IEnumerable<ModelCarouselDataItem> Shown();

        /// <summary>moves the choice by step</summary>
        protected abstract void Move(int step);

        protected void Show()
        {
            Panel.Children.Clear();
            if (Data.Count == 0)
            {
                Panel.Children.Add(new TextBlock { Text = DefaultCenterTitle ?? "", Foreground = Brushes.White });
                return;
            }
            foreach (var model in Shown())
            {
                var item = new UCPosterItem(model, Type, ImageCachePath, ShowTitle);
                item.MouseLeftButtonUp += (s, e) =>
                {
                    Selected = Data.IndexOf(item.Model);
                    ShowItemDetail();
                };
                Panel.Children.Add(item);
            }
            SetUIItemScaleByFocusStatus(CurrentFocusStatus == true);
        }

        /// <summary>
        /// 设置焦点 on the row and shows it focused.
        /// </summary>
        public void SetSelfFocus()
        {
            Focus();
            SetUIItemScaleByFocusStatus(true);
        }

        /// <summary>
        /// Shows the row focused (the chosen poster larger) or not.
        /// </summary>
        public void SetUIItemScaleByFocusStatus(bool focus)
        {
            CurrentFocusStatus = focus;
            foreach (var item in Panel.Children.OfType<UCPosterItem>())
            {
                item.SetSelected(focus && Selected < Data.Count && item.Model == Data[Selected]);
            }
        }

        /// <summary>
        /// 显示详情 of the chosen poster through ShowItemDetailAct.
        /// </summary>
        public void ShowItemDetail()
        {
            var item = Panel.Children.OfType<UCPosterItem>().FirstOrDefault(x => Selected < Data.Count && x.Model == Data[Selected]);
            if (item != null && ShowItemDetailAct != null)
            {
                ShowItemDetailAct(item);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                if (Data.Count > 0)
                {
                    Move(e.Key == Key.Left ? -1 : 1);
                    CenterItemAct?.Invoke();
                }
                e.Handled = true;
            }
            else if (e.Key == Key.A || e.Key == Key.Enter)
            {
                ShowItemDetail();
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }
    
        /// <summary>called when the chosen (centre) item changes</summary>
        public Action CenterItemAct { get; set; }

        private TextBlock _centerInfo;

        /// <summary>
        /// The chosen (centre) item, or null when the row is empty.
        /// </summary>
        public ModelCarouselItem GetCenterCarouselItem()
        {
            var item = Panel.Children.OfType<UCPosterItem>().FirstOrDefault(x => Selected < Data.Count && x.Model == Data[Selected]);
            return item == null ? null : new ModelCarouselItem { UCItem = item };
        }

        /// <summary>
        /// Shows info (the chosen item's state) under the row.
        /// </summary>
        public void UpdateCenterInfo(string info)
        {
            if (_centerInfo == null)
            {
                _centerInfo = new TextBlock { Foreground = Brushes.White, HorizontalAlignment = HorizontalAlignment.Center };
                Content = null;
                Content = new StackPanel { Children = { Panel, _centerInfo } };
            }
            _centerInfo.Text = info ?? "";
        }
    }
}
