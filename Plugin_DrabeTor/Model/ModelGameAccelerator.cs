/*
 * Response shape for a game accelerator server query. The info payload wraps a record count, a
 * page total and a collection of server entries. Each entry links a game id to a server id, an
 * online count, an address and a name.
 */
using System.Collections.ObjectModel;
using SystemCommon.HttpRequest;

namespace Plugin_DrabeTor.Model
{
    public class ModelGameAccelerator : BaseRequestModel
    {
        public ModelGameAcceleratorItemData info { get; set; }
    }

    public class ModelGameAcceleratorItemData
    {
        public int len { get; set; } //记录条数    
        public int total { get; set; } //页码总数    
        /// <summary>
        /// An ObservableCollection lets bound list views follow later additions.
        /// </summary>
        public ObservableCollection<ModelGameAcceleratorItem> p { get; set; } //数据    
    }

    /// <summary>
    /// 游戏加速器IP
    /// </summary>
    public class ModelGameAcceleratorItem
    {
        public int cpid { get; set; } //游戏id
        public int zzid { get; set; } //服务器id
        public int zzsy { get; set; } //在线数
        public string fxdz { get; set; } //服务器地址
        public string zzdz { get; set; } //服务器名称
    }
}
