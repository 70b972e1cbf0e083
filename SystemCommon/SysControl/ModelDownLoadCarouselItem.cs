namespace SystemCommon.SysControl
{
    /// <summary>
    /// 下载轮播项: a place in UCDownLoadCarousel and the item shown there.
    /// </summary>
    public class ModelDownLoadCarouselItem
    {
        public UCDownLoadCarouselItem UCItem { get; set; }
    }
}
