using SystemCommon.HttpRequest;

namespace Plugin_DrabeTor.Model
{
    /// <summary>
    /// 指定分类的下载游戏列表（父级对象）
    /// </summary>
    public class ModelGameDetail : BaseRequestModel
    {
        /// <summary>
        /// 游戏详情
        /// </summary>
        public ModelGameDetailData info { get; set; }
    }
}
