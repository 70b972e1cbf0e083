namespace SystemCommon.SysControl
{
    /// <summary>
    /// 详情展示项类型: a video or a picture (the parts spell them differently).
    /// </summary>
    public enum DetailShowItemType
    {
        Video,
        Picture,
        video = Video,
        picture = Picture,
        Image = Picture
    }
}
