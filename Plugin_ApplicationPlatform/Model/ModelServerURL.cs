/*
 * Models server URL data: ModelServerURL adds two URL string properties to its inherited set, and
 * ModelServerURLCollections carries one of them.
 */
using SystemCommon.SysModel;
using System.Xml.Serialization;
using SystemCommon.HttpRequest;

namespace Plugin_ApplicationPlatform.Model
{
    /// <summary>
    /// url集合
    /// </summary>
    public class ModelServerURL : ModelServerURLBase
    {

        /// <summary>
        /// 服务器链接
        /// </summary>
        public string newconfigurl { get; set; }

        /// <summary>
        /// BlueStacks平台配置信息连接
        /// </summary>
        public string BlueStacks { get; set; }
    }

    /// <summary>
    /// Response shape whose info property holds the URL set; it stays null until something assigns
    /// it.
    /// </summary>
    public class ModelServerURLCollections : BaseRequestModel
    {
        /// <summary>
        /// 返回内容
        /// </summary>
        public ModelServerURL info { get; set; }
    }
}
