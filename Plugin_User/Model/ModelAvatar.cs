using System.Collections.ObjectModel;
using SystemCommon.HttpRequest;

namespace Plugin_User.Model
{
    /// <summary>
    /// Response for one category's pictures. The service layer always fills info and info.p, even
    /// on failure.
    /// </summary>
    public class ModelAvatar : BaseRequestModel
    {
        public ModelAvatarData info { get; set; }
    }

    /// <summary>
    /// len is the number of items actually returned, while total is the full count on the server,
    /// so len can be smaller than total.
    /// </summary>
    public class ModelAvatarData
    {
        /// <summary>
        /// 返回集合长度
        /// </summary>
        public int len { get; set; }
        /// <summary>
        /// 结果总数
        /// </summary>        
        public int total { get; set; }
        /// <summary>
        /// 数据集合
        /// </summary>
        public ObservableCollection<ModelAvatarItem> p { get; set; }
    }

    /// <summary>
    /// All fields are strings as delivered by the service. The screen converts cpid to int, so a
    /// non-numeric cpid throws there.
    /// </summary>
    public class ModelAvatarItem
    {
        /// <summary>
        /// 产品ID
        /// </summary>
        public string cpid { get; set; }
        /// <summary>
        /// 产品名称
        /// </summary>
        public string cpmc { get; set; }
        /// <summary>
        /// 上传时间
        /// </summary>
        public string scsj { get; set; }
        /// <summary>
        /// 生效标记
        /// </summary>
        public string sxbj { get; set; }
        /// <summary>
        /// 可有服务
        /// </summary>
        public string kffw { get; set; }
        /// <summary>
        /// 效果简介
        /// </summary>
        public string xhjf { get; set; }
        /// <summary>
        /// 图片大小
        /// </summary>
        public string tpdx { get; set; }
        /// <summary>
        /// 图片地址
        /// </summary>
        public string tpdz { get; set; }
        /// <summary>
        /// 综合评价
        /// </summary>
        public string zhpj { get; set; }
    }
}
