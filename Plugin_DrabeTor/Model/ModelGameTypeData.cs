using System.Collections.ObjectModel;

namespace Plugin_DrabeTor.Model
{
    /// <summary>
    /// Category payload: p holds the category entries and len gives a count.
    /// </summary>
    public class ModelGameTypeData
    {
        public int len { get; set; }

        public ObservableCollection<ModelGameTypeItem> p { get; set; }
    }
}
