namespace SystemCommon
{
    /// <summary>
    /// 图片类型: the resource keys of the state images.
    /// </summary>
    public enum PicType
    {
        已下载,
        未安装
    }
}
