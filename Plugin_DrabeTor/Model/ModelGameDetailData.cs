using System.Collections.ObjectModel;

namespace Plugin_DrabeTor.Model
{
    /// <summary>
    /// Reply payload: p holds the returned games, while len and total are separate counts, so len
    /// may be smaller.
    /// </summary>
    public class ModelGameDetailData
    {
        /// <summary>
        /// 子集数量
        /// </summary>
        public int len { get; set; }

        /// <summary>
        /// 总数量
        /// </summary>
        public int total { get; set; }

        /// <summary>
        /// 游戏详情数据集合
        /// </summary>
        public ObservableCollection<ModelGameDetailItem> p { get; set; }

    }
}
