/*
 * ModelGame is a response shape whose info holds two counts and the item collection p, which a UI
 * can bind to as an observable collection.
 */
using System.Collections.ObjectModel;
using SystemCommon.HttpRequest;

namespace Plugin_DrabeTor.Model
{
    /// <summary>
    /// 专题列表数据实体
    /// Title:专题列表
    /// </summary>
    public class ModelGame : BaseRequestModel
    {
        public ModelGameItemData info { get; set; }
    }

    /// <summary>
    /// 专题对应的返回数据实体
    /// </summary>
    public class ModelGameItemData
    {
        public int len { get; set; }
        public int total { get; set; }
        /// <summary>
        /// 游戏列表
        /// </summary>
        public ObservableCollection<ModelGameItem> p { get; set; }
    }
}
