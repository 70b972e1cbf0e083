namespace SystemCommon.SysModel
{
    /// <summary>
    /// 默认配置, used when a plug-in's config file is missing.
    /// </summary>
    public static class ModelSelfConfigHelper
    {
        /// <summary>
        /// 平台服务器 (the GameServer stand-in on this machine).
        /// </summary>
        public static ModelSelfConfig PLConfig
        {
            get { return new ModelSelfConfig { ServiceURL = "http://127.0.0.1:8080/", ServiceCmd = "" }; }
        }

        /// <summary>
        /// 硬件商城服务器 (the GameServer stand-in on this machine).
        /// </summary>
        public static ModelSelfConfig SPConfig
        {
            get { return new ModelSelfConfig { ServiceURL = "http://127.0.0.1:8080/", ServiceCmd = "hardwareshop" }; }
        }

        /// <summary>
        /// 游戏库服务器 (the GameServer stand-in's catalogue on this machine).
        /// </summary>
        public static ModelSelfConfig GMConfig
        {
            get { return new ModelSelfConfig { ServiceURL = "http://127.0.0.1:8080/", ServiceCmd = "catalogue" }; }
        }
    }
}
