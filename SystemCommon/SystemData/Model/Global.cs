namespace SystemData.Model
{
    /// <summary>
    /// 全局信息.
    /// </summary>
    public static partial class Global
    {
        /// <summary>
        /// 平台服务器地址, handed to CTDiskHelper.ParseDownLoadUrl.
        /// </summary>
        public static string ServerUrl = "http://127.0.0.1:8080/";
    }
}
