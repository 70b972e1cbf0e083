/*
 * Response shape for game categories. The info payload holds an integer count and a collection of
 * categories, each with an id, a name and an enabled state kept as strings.
 */
using System.Collections.ObjectModel;
using SystemCommon.HttpRequest;

namespace Plugin_DrabeTor.Model
{
    public class ModelGameFenLei : BaseRequestModel
    {
        public ModelGameFenLeiData info { get; set; }          
    }

    public class ModelGameFenLeiData
    {
         public int len { get; set; } //记录条数
         public ObservableCollection<ModelGameFenLeiItem> p { get; set; } //数据        
    }

    public class ModelGameFenLeiItem
    {
        public string flid { get; set; } //类别Id
        public string flmc { get; set; } //类别名称
        public string qyzt { get; set; } //启用状态
    }
}
