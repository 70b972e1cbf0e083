using System.Runtime.InteropServices;

namespace SystemData.Model
{
    /// <summary>
    /// 下载引擎的BT任务信息 (filled by WXL_QueryBTTaskInfo / WXL_QueryBTFileInfo): status 0 running,
    /// 10 paused, 11 finished, 12 failed.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BTTaskInfo
    {
        public int lTaskStatus;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bFileCreated;
        public ulong ullRecvBytes;
    }
}
