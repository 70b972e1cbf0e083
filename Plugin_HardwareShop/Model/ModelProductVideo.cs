/*
 * Holds the deserialized result of a product video request in the same layout as the image and
 * product models: ModelProductVideo extends BaseRequestModel with info, and ModelProductVideoData
 * carries total, len and an observable list p of ModelProductVideoItem entries.
 */
using System.Collections.ObjectModel;
using SystemCommon.HttpRequest;

namespace Plugin_HardwareShop.Model
{
    public class ModelProductVideo : BaseRequestModel
    {
        private ModelProductVideoData _info;
        public ModelProductVideoData info
        {
            get
            {
                return _info;
            }
            set
            {
                _info = value;
            }
        }
    }

    public class ModelProductVideoData
    {
        private int _total;
        public int total
        {
            get
            {
                return _total;
            }
            set
            {
                _total = value;
            }
        }

        /// <summary>
        /// len and total are independent ints that default to 0; p stays null until it is assigned,
        /// so check it before enumerating.
        /// </summary>
        private int _len;
        public int len
        {
            get
            {
                return _len;
            }
            set
            {
                _len = value;
            }
        }

        private ObservableCollection<ModelProductVideoItem> _items;

        public ObservableCollection<ModelProductVideoItem> p
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
            }
        }


    }
}
