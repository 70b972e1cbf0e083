using SystemCommon.SysModel;

namespace Plugin_DrabeTor.Model
{
    /// <summary>
    /// Adds newconfigurl to the addresses inherited from ModelServerURLBase.
    /// </summary>
    public class ModelServerURL : ModelServerURLBase
    {
        /// <summary>
        /// 指定用户ID的下载游戏列表
        /// </summary>
        public string newconfigurl { get; set; }
    }
}
