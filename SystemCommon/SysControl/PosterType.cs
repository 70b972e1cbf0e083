namespace SystemCommon.SysControl
{
    /// <summary>
    /// 海报类型: the shape of the posters of a row.
    /// </summary>
    public enum PosterType
    {
        /// <summary>竖版海报</summary>
        Poster,
        /// <summary>16:9 横版</summary>
        SCType_16_9,
        /// <summary>推荐</summary>
        Recommend,
        /// <summary>商品图片</summary>
        ProductPic,
        /// <summary>游戏海报 (竖版)</summary>
        游戏
    }
}
