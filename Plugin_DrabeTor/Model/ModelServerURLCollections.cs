using SystemCommon.HttpRequest;

namespace Plugin_DrabeTor.Model
{
    /// <summary>
    /// 服务器地址类
    /// </summary>
    public class ModelServerURLCollections : BaseRequestModel
    {
        /// <summary>
        /// 指定分类的子集
        /// </summary>
        public ModelServerURL info { get; set; }
    }
}
