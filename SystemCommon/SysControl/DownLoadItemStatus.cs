/*
 * Lists the states a download item can be in.
 */
namespace SystemCommon.SysControl
{
    /// <summary>
    /// 下载项状态
    /// </summary>
    public enum DownLoadItemStatus
    {
        任务等待,
        正在下载,
        任务暂停,
        文件校验,
        准备完成,
        等待下载,
        出现错误
    }
}
