namespace SystemData.Model
{
    /// <summary>
    /// 常量.
    /// </summary>
    public static partial class Constant
    {
        /// <summary>
        /// 下载引擎的临时文件后缀 (the unfinished file) and its task-state file, as
        /// Downloader.DeleteTempFile names them.
        /// </summary>
        public const string SUFFIX = ".dl";
        public const string TEMP_SUFFIX = ".dl.cfg";

        /// <summary>
        /// 应用包扩展名.
        /// </summary>
        public const string ApplicationPackageExt = ".rar";
    }
}
