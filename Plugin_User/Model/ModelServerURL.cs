/*
 * Carries the server address response; ModelServerURLCollections inherits ErrorMsg and rtn from
 * BaseRequestModel, and GetRealFilePath uses info.fileserver as the file path prefix.
 */
using SystemCommon.HttpRequest;

namespace Plugin_User.Model
{
    public class ModelServerURL
    {
        /// <summary>
        /// 默认服务器
        /// </summary>
        public string defaultserver { get; set; }
        /// <summary>
        /// 文件服务器
        /// </summary>
        public string fileserver { get; set; }
        /// <summary>
        /// 用户服务器
        /// </summary>
        public string userserver { get; set; }
    }

    public class ModelServerURLCollections : BaseRequestModel
    {
        public ModelServerURL info { get; set; }
    }

}
