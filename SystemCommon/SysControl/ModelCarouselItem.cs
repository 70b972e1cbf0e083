namespace SystemCommon.SysControl
{
    /// <summary>
    /// 海报轮播项: a place in UCPosterCarousel / UCPosterNotCarousel and the poster shown there.
    /// </summary>
    public class ModelCarouselItem
    {
        public UCPosterItem UCItem { get; set; }
    }
}
