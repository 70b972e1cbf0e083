namespace SystemCommon.SysControl
{
    /// <summary>
    /// 详情展示数据: one video or picture of a UCDetailShow strip.
    /// </summary>
    public class ModelDetailShowDataItem
    {
        /// <summary>视频或图片地址</summary>
        public string DataItemFileURL { get; set; }

        /// <summary>序号 (1-based)</summary>
        public int DataItemIndexNum { get; set; }

        public DetailShowItemType DataItemType { get; set; }

        /// <summary>图片缓存目录</summary>
        public string CachePath { get; set; }
    }
}
