namespace SystemCommon.SysModel
{
    /// <summary>
    /// 插件自身配置: the platform server a plug-in talks to, read from its config file (XML).
    /// </summary>
    public class ModelSelfConfig
    {
        /// <summary>
        /// 服务地址
        /// </summary>
        public string ServiceURL { get; set; }

        /// <summary>
        /// 服务命令, appended to ServiceURL.
        /// </summary>
        public string ServiceCmd { get; set; }
    }
}
