using SystemCommon.HttpRequest;

namespace Plugin_DrabeTor.Model
{
   /// <summary>
   /// Tag reply: the tag details are under info, alongside the base reply fields.
   /// </summary>
   public class ModelGameBiaoQian:BaseRequestModel
    {
        /// <summary>
        /// 游戏标签详情
        /// </summary>
        public ModelGameBiaoQianData info { get; set; }
    }
}
