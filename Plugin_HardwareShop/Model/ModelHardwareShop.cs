/*
 * Holds the deserialized result of a hardware shop request: ModelHardwareShop extends
 * BaseRequestModel with an info payload, which carries a len count and an observable list p of
 * ModelHardwareShopItem entries. Every member is a plain get/set pair with no validation, so
 * reference fields stay null and ints stay 0 until they are set.
 */
using System;
using System.Collections.ObjectModel;
using SystemCommon.HttpRequest;

namespace Plugin_HardwareShop.Model
{
    public class ModelHardwareShop : BaseRequestModel
    {
        private ModelHardwareShopData _info;
        public ModelHardwareShopData info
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

    public class ModelHardwareShopData
    {
        private int _len;
        /// <summary>
        /// len is stored apart from p; nothing here keeps it equal to the collection's count.
        /// </summary>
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

        /// <summary>
        /// Replacing p raises no notification; only adding or removing items in the same
        /// ObservableCollection does.
        /// </summary>
        private ObservableCollection<ModelHardwareShopItem> _items;

        public ObservableCollection<ModelHardwareShopItem> p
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

    public class ModelHardwareShopItem
    {
        private string _flid;
        public string flid
        {
            get
            {
                return _flid;
            }
            set
            {
                _flid = value;
            }
        }
        private string _flmc;
        public string flmc
        {
            get
            {
                return _flmc;
            }
            set
            {
                _flmc = value;
            }
        }
        private string _qyzt;
        public string qyzt
        {
            get
            {
                return _qyzt;
            }
            set
            {
                _qyzt = value;
            }
        }
        /// <summary>
        /// Index and IsLast are plain fields, not dependency properties, so later changes are not
        /// pushed to bound controls.
        /// </summary>
        private int _index;

        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        private bool _isLast;

        public bool IsLast
        {
            get { return _isLast; }
            set { _isLast = value; }
        }

    }

}
