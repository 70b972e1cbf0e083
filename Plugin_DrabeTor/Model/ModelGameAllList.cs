/*
 * Response shape for the full game list. The info payload carries a count and a collection of
 * games. Each game has an id, names in several scripts and romanisations, a rating and a cache
 * binding address.
 */
using System.Collections.ObjectModel;
using SystemCommon.HttpRequest;

namespace Plugin_DrabeTor.Model
{
    public class ModelGameAllList : BaseRequestModel
    {
        public ModelGameAllData info { get; set; }
    }

    public class ModelGameAllData
    {
        /// <summary>
        /// Unlike the accelerator model, len here is a string, so numeric use needs parsing.
        /// </summary>
        public string len { get; set; } //记录条数
        public ObservableCollection<ModelGameAllItem> p { get; set; } //数据
    }

    /// <summary>
    ///  全部游戏
    /// </summary>
    public class ModelGameAllItem
    {
        public string cpid { get; set; } //游戏id
        public string cpjc { get; set; } //游戏简体中文 
        public string cpqc { get; set; } //游戏繁体中文
        public string cpmc { get; set; } //游戏英文
        public string cpcc { get; set; } //游戏拼音
        public string zhpj { get; set; } //掌盟评级
        public string hbdz { get; set; } //缓存绑定地址
    }
}
