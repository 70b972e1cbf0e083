using System.Collections.Generic;
using System.Linq;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// 轮播海报: a row of posters that goes round: the chosen one stays in the middle with its
    /// neighbours either side, and moving past the last comes back to the first.
    /// </summary>
    public class UCPosterCarousel : UCPosterRow
    {
        private const int Visible = 5;

        /// <summary>
        /// 初始化 with all the items of the row.
        /// </summary>
        public void InitUI(List<ModelCarouselDataItem> list, bool? focusStatus, PosterType type, bool showTitle, bool showIndex)
        {
            Data = new List<ModelCarouselDataItem>(list ?? new List<ModelCarouselDataItem>());
            Selected = 0;
            Type = type;
            ShowTitle = showTitle;
            CurrentFocusStatus = focusStatus;
            Show();
        }

        protected override IEnumerable<ModelCarouselDataItem> Shown()
        {
            if (Data.Count < Visible)
            {
                return Data;
            }
            return Enumerable.Range(-(Visible / 2), Visible).Select(k => Data[((Selected + k) % Data.Count + Data.Count) % Data.Count]);
        }

        protected override void Move(int step)
        {
            Selected = ((Selected + step) % Data.Count + Data.Count) % Data.Count;
            Show();
        }
    }
}
