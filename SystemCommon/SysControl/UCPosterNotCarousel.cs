using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// 海报列表(分页): a row of posters shown a page at a time; past the last item it holds, it asks
    /// LoadNextPageData for the next page while the total says there are more.
    /// </summary>
    public class UCPosterNotCarousel : UCPosterRow
    {
        private int _start;
        private int _pageSize = 10;
        private int _total;
        private bool _loading;

        /// <summary>
        /// 加载下一页数据: given the last item held, gives the next page (null or empty: none).
        /// Called off the UI thread.
        /// </summary>
        public System.Func<ModelCarouselDataItem, List<ModelCarouselDataItem>> LoadNextPageData { get; set; }

        /// <summary>
        /// 初始化: list is the first page or more, total the number of items there are in all.
        /// </summary>
        public void InitUI(List<ModelCarouselDataItem> list, int total, int pageSize, bool? focusStatus = null, PosterType type = PosterType.Poster, bool showTitle = true)
        {
            Data = new List<ModelCarouselDataItem>(list ?? new List<ModelCarouselDataItem>());
            _total = total;
            _pageSize = pageSize > 0 ? pageSize : 10;
            _start = 0;
            Selected = 0;
            Type = type;
            ShowTitle = showTitle;
            CurrentFocusStatus = focusStatus;
            Show();
        }

        protected override IEnumerable<ModelCarouselDataItem> Shown()
        {
            return Data.Skip(_start).Take(_pageSize);
        }

        protected override void Move(int step)
        {
            var next = Selected + step;
            if (next < _start)
            {
                PageTurning(MouseDirection.ScrollLeft);
            }
            else if (next >= _start + _pageSize || next >= Data.Count)
            {
                PageTurning(MouseDirection.ScrollRight);
            }
            else
            {
                Selected = next;
                SetUIItemScaleByFocusStatus(CurrentFocusStatus == true);
            }
        }

        /// <summary>
        /// 翻页: the previous or the next page; the next one is fetched when it is not held yet.
        /// </summary>
        public void PageTurning(MouseDirection direction)
        {
            if (direction == MouseDirection.ScrollLeft)
            {
                if (_start > 0)
                {
                    _start = System.Math.Max(0, _start - _pageSize);
                    Selected = _start;
                    Show();
                }
                return;
            }
            if (_start + _pageSize < Data.Count)
            {
                _start += _pageSize;
                Selected = _start;
                Show();
                return;
            }
            if (_loading || Data.Count == 0 || Data.Count >= _total || LoadNextPageData == null)
            {
                return;
            }
            _loading = true;
            var last = Data[Data.Count - 1];
            Task.Factory.StartNew(() => LoadNextPageData(last)).ContinueWith(t =>
            {
                _loading = false;
                var page = t.IsFaulted ? null : t.Result;
                if (page != null && page.Count > 0)
                {
                    Data.AddRange(page);
                    _start = Data.Count - page.Count;
                    Selected = _start;
                    Show();
                    CenterItemAct?.Invoke();
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}
