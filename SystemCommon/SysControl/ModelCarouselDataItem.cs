namespace SystemCommon.SysControl
{
    /// <summary>
    /// 海报列表的一项: what a poster of UCPosterCarousel / UCPosterNotCarousel shows and carries.
    /// </summary>
    public class ModelCarouselDataItem
    {
        /// <summary>序号 (1-based, shown on the poster)</summary>
        public int DataItemIndexNum { get; set; }

        public string DataItemTitle { get; set; }

        public string DataItemID { get; set; }

        public string DataItemFileSize { get; set; }

        public string Description { get; set; }

        /// <summary>海报图片地址</summary>
        public string DataItemPicFileURL { get; set; }

        /// <summary>评分</summary>
        public double DataItemScoreNum { get; set; }

        /// <summary>the caller's own record the item was made from</summary>
        public object OriginData { get; set; }

        /// <summary>a mark of the caller's (e.g. "this item is a topic")</summary>
        public bool Flag { get; set; }
    
        /// <summary>resource key of the picture shown when there is no picture address</summary>
        public string DataItemPicFileDefaultResourceKey { get; set; }
    }
}
