namespace SystemCommon
{
    /// <summary>
    /// 磁盘信息: Name as "D:\", sizes in MB.
    /// </summary>
    public class DiskInfo
    {
        public string Name { get; set; }
        public long FreeSpace { get; set; }
        public long TotalSize { get; set; }
    }
}
