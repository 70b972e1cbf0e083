namespace SystemCommon.SysControl
{
    /// <summary>
    /// 下载轮播数据项: one download task shown in UCDownLoadCarousel.
    /// </summary>
    public class ModelDownLoadCarouselDataItem
    {
        public string DataItemID { get; set; }

        public string DataItemTitle { get; set; }

        public string DataItemFileSize { get; set; }

        /// <summary>
        /// 海报地址 (a file or a web address)
        /// </summary>
        public string DataItemPicFileURL { get; set; }

        /// <summary>
        /// The task itself (Torrent or GameAccelerator).
        /// </summary>
        public object OriginData { get; set; }

        public DownLoadItemStatus DownLoadStatus { get; set; }
    }
}
