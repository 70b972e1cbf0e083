/*
 * Adds newconfigurl and tuijian address strings to the base server address model, and wraps one
 * such model as info in a request-model envelope.
 */
using SystemCommon.HttpRequest;
using SystemCommon.SysModel;

namespace Plugin_HardwareShop.Model
{
    public class ModelServerURL : ModelServerURLBase
    {
        public string newconfigurl { get; set; }

        /// <summary>
        /// 硬件商城推荐机台URL
        /// </summary>
        public string tuijian { get; set; }
    }

    public class ModelServerURLCollections : BaseRequestModel
    {
        public ModelServerURL info { get; set; }
    }
}
