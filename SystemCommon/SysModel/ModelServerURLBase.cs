namespace SystemCommon.SysModel
{
    /// <summary>
    /// 服务器地址: the addresses a plug-in's server-address lookup answers with.
    /// </summary>
    public class ModelServerURLBase
    {
        /// <summary>默认服务器</summary>
        public string defaultserver { get; set; }

        /// <summary>文件服务器</summary>
        public string fileserver { get; set; }
    }
}
