using SystemCommon.HttpRequest;
using System.Xml.Serialization;
using SystemCommon.SysModel;

namespace Plugin_OnlineGame.Model
{
    /// <summary>
    /// 数据文件下载文件
    /// </summary>
    public class ModelServerURL : ModelServerURLBase
    {
        /// <summary>
        ///数据文件文件下载服务器
        /// </summary>
        public string fileserver { get; set; }

        /// <summary>
        ///后台api地址
        /// </summary>
        public string onlineServer { get; set; }
    }

    /// <summary>
    /// 数据文件列表类
    /// </summary>
    public class ModelServerURLCollections : BaseRequestModel
    {
        /// <summary>
        /// 数据下载列表
        /// </summary>
        public ModelServerURL info { get; set; }
    }
}
