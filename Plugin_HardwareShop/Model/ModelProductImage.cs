/*
 * Holds the deserialized result of a product image request: ModelProductImage extends
 * BaseRequestModel with info, whose ModelProductImageData carries total, len and an observable
 * list p of ModelProductImageItem entries, each with four string fields. Members are plain get/set
 * pairs, so anything unset reads as null or 0.
 */
using System.Collections.ObjectModel;
using SystemCommon.HttpRequest;

namespace Plugin_HardwareShop.Model
{
    public class ModelProductImage : BaseRequestModel
    {
        private ModelProductImageData _info;
        public ModelProductImageData info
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

    public class ModelProductImageData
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

        private ObservableCollection<ModelProductImageItem> _items;

        /// <summary>
        /// p is null until it is assigned; replacing it raises no notification, while adding or
        /// removing items in the same collection does.
        /// </summary>
        public ObservableCollection<ModelProductImageItem> p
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

    public class ModelProductImageItem
    {
        /// <summary>
        /// Shares the name cpid with ModelProductItem, but nothing in this class links an image
        /// item to a product item.
        /// </summary>
        private string _cpid;
        public string cpid
        {
            get
            {
                return _cpid;
            }
            set
            {
                _cpid = value;
            }
        }
        private string _tpsy;
        public string tpsy
        {
            get
            {
                return _tpsy;
            }
            set
            {
                _tpsy = value;
            }
        }

        /// <summary>
        /// All four item fields are stored as given, with no check on format, null or empty text.
        /// </summary>
        private string _tpdz;
        public string tpdz
        {
            get
            {
                return _tpdz;
            }
            set
            {
                _tpdz = value;
            }
        }

        private string _xltdz;
        public string xltdz
        {
            get
            {
                return _xltdz;
            }
            set
            {
                _xltdz = value;
            }
        }
        

    }

}
