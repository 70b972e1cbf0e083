/*
 * Same shape as the BiaoQian list holder: an int len plus an ObservableCollection p of
 * ModelGameTuiJianItem, with no link between len and p.Count.
 */
using System.Collections.ObjectModel;

namespace Plugin_DrabeTor.Model
{
    public class ModelGameTuiJianData
    {
        private int _len;

        public int len
        {
            get { return _len; }
            set { _len = value; }
        }

        private ObservableCollection<ModelGameTuiJianItem> _p;

        public ObservableCollection<ModelGameTuiJianItem> p
        {
            get { return _p; }
            set { _p = value; }
        }
    }
}
