namespace SystemCommon.SysControl
{
    /// <summary>
    /// 头像数据项: one avatar shown in UCAvatarCarousel.
    /// </summary>
    public class ModelAvatarDataItem
    {
        public string DataItemId { get; set; }

        public int DataItemIndexNum { get; set; }

        public int DataItemSortNum { get; set; }

        public string DataItemTitle { get; set; }

        /// <summary>
        /// 图片地址
        /// </summary>
        public string DataItemPicFileUrl { get; set; }

        /// <summary>
        /// 默认图片资源键, shown until the picture is there.
        /// </summary>
        public string DataItemPicFileDefaultResourceKey { get; set; }

        public object OriginData { get; set; }

        /// <summary>
        /// 分类名
        /// </summary>
        public string CategoryName { get; set; }
    }
}
