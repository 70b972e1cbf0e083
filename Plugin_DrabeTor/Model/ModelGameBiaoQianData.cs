/*
 * Pairs an int len with an ObservableCollection p of ModelGameBiaoQianItem; p stays null until
 * assigned, and nothing here keeps len equal to p.Count.
 */
using System.Collections.ObjectModel;

namespace Plugin_DrabeTor.Model
{
    public class ModelGameBiaoQianData
    {
        private int _len;

        public int len
        {
            get { return _len; }
            set { _len = value; }
        }

        private ObservableCollection<ModelGameBiaoQianItem> _p;

        public ObservableCollection<ModelGameBiaoQianItem> p
        {
            get { return _p; }
            set { _p = value; }
        }
    }
}
