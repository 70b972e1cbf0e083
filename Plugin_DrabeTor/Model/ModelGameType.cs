using SystemCommon.HttpRequest;

namespace Plugin_DrabeTor.Model
{
    /// <summary>
    /// Category reply: the category entries are under info, alongside the base reply fields.
    /// </summary>
    public class ModelGameType : BaseRequestModel
    {
        /// <summary>
        /// 子项数据
        /// </summary>
        public ModelGameTypeData info { get; set; }
    }
}
