/*
 * Holds the deserialized result of a product request in three layers: ModelProduct extends
 * BaseRequestModel with info, ModelProductData adds total, len and the observable item list p, and
 * each ModelProductItem carries string fields plus an IsLast flag. Every member is a bare get/set
 * over a backing field, so unset strings and the list read as null and the counts read as 0.
 */
using System.Collections.ObjectModel;
using SystemCommon.HttpRequest;

namespace Plugin_HardwareShop.Model
{
    public class ModelProduct : BaseRequestModel
    {
        /// <summary>
        /// info is null until it is assigned, so readers must check it before reaching total, len
        /// or p.
        /// </summary>
        private ModelProductData _info;
        public ModelProductData info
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

    /// <summary>
    /// Has the same shape as ModelProductImageData and ModelProductVideoData (total, len and p) and
    /// differs only in its item type.
    /// </summary>
    public class ModelProductData
    {
        /// <summary>
        /// total and len are separate ints; nothing here relates them to each other or to p.Count.
        /// </summary>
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

        private ObservableCollection<ModelProductItem> _items;

        /// <summary>
        /// The list starts null, so code that enumerates p must check for that; swapping in a new
        /// collection raises no change notification.
        /// </summary>
        public ObservableCollection<ModelProductItem> p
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

    /// <summary>
    /// Unlike ModelHardwareShopItem, this item has no Index property, only IsLast.
    /// </summary>
    public class ModelProductItem
    {
        /// <summary>
        /// Every field of this item is typed string, so no parsing, range check or format check
        /// happens when values are set.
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
        private string _cpmc;
        public string cpmc
        {
            get
            {
                return _cpmc;
            }
            set
            {
                _cpmc = value;
            }
        }

        private string _scsj;
        public string scsj
        {
            get
            {
                return _scsj;
            }
            set
            {
                _scsj = value;
            }
        }

        private string _xhjf;
        public string xhjf
        {
            get
            {
                return _xhjf;
            }
            set
            {
                _xhjf = value;
            }
        }

        private string _cpyj;
        public string cpyj
        {
            get
            {
                return _cpyj;
            }
            set
            {
                _cpyj = value;
            }
        }

        private string _cpxj;
        public string cpxj
        {
            get
            {
                return _cpxj;
            }
            set
            {
                _cpxj = value;
            }
        }

        private string _sxbj;
        public string sxbj
        {
            get
            {
                return _sxbj;
            }
            set
            {
                _sxbj = value;
            }
        }

        private string _kffw;
        public string kffw
        {
            get
            {
                return _kffw;
            }
            set
            {
                _kffw = value;
            }
        }

        private string _cphbxdml;
        public string cphbxdml
        {
            get
            {
                return _cphbxdml;
            }
            set
            {
                _cphbxdml = value;
            }
        }

        private string _cpqzxdml;
        public string cpqzxdml
        {
            get
            {
                return _cpqzxdml;
            }
            set
            {
                _cpqzxdml = value;
            }
        }

        private string _cpljdz;
        public string cpljdz
        {
            get
            {
                return _cpljdz;
            }
            set
            {
                _cpljdz = value;
            }
        }

        private string _zhpj;
        public string zhpj
        {
            get
            {
                return _zhpj;
            }
            set
            {
                _zhpj = value;
            }
        }

        private string _xlid;
        public string xlid
        {
            get
            {
                return _xlid;
            }
            set
            {
                _xlid = value;
            }
        }

        private string _subid;
        public string subid
        {
            get
            {
                return _subid;
            }
            set
            {
                _subid = value;
            }
        }

        private string _cwid;
        public string cwid
        {
            get
            {
                return _cwid;
            }
            set
            {
                _cwid = value;
            }
        }

        /// <summary>
        /// IsLast is a plain field with no change notification, so setting it after a control has
        /// bound to it does not refresh that control.
        /// </summary>
        private bool _isLast;

        public bool IsLast
        {
            get { return _isLast; }
            set { _isLast = value; }
        }
        

    }

}
