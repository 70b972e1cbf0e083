/*
 * Defines the shapes of three paged server responses: a game list, a list of accelerator entries
 * and a game detail list. Each response class derives from BaseRequestModel and holds its payload
 * in info. Each payload carries len, total and a page of items in p. Every property is a plain
 * field-backed get and set with no validation and no change notification of its own; only the
 * ObservableCollection in p reports items being added or removed.
 */
using System.Collections.ObjectModel;

namespace Plugin_OnlineGame.Model
{
    /// <summary>
    /// 游戏模型
    /// </summary>
    public class ModelOnlineGame : SystemCommon.HttpRequest.BaseRequestModel
    {
        /// <summary>
        /// Null until assigned, so code that reads info.p has to handle a response that carries no
        /// payload.
        /// </summary>
        private ModelOnlineGameItemData _info;

        public ModelOnlineGameItemData info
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
    /// 游戏列表
    /// </summary>
    public class ModelOnlineGameItemData
    {
        /// <summary>
        /// len and total are 0 until set, and nothing here checks them against the number of items
        /// in p.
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
        /// Starts null rather than empty, so an unset list and an empty page are different states.
        /// Assigning a new collection to p raises no notification; only changes made inside the
        /// same collection do.
        /// </summary>
        private ObservableCollection<ModelOnlineGameItem> _p = null;

        /// <summary>
        /// 游戏项列表
        /// </summary>
        public ObservableCollection<ModelOnlineGameItem> p
        {
            get
            {
                return _p;
            }
            set
            {
                _p = value;
            }
        }
    }

    /// <summary>
    /// 游戏列表
    /// </summary>
    public class ModelOnlineGameItem
    {
        /// <summary>
        /// The game id is a string here but an int in ModelOnlineGameAcceleratorItem.cpid, so
        /// comparing ids across the two models needs a conversion.
        /// </summary>
        private string _cpid;
        /// <summary>
        /// 游戏的ID
        /// </summary>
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
        /// <summary>
        /// 游戏的名称
        /// </summary>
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

        /// <summary>
        /// cpdx and zhpj are kept exactly as received, with no parsing or checks.
        /// </summary>
        private string _cpdx;
        public string cpdx
        {
            get
            {
                return _cpdx;
            }
            set
            {
                _cpdx = value;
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

        /// <summary>
        /// This and the other path properties below hold stored file locations.
        /// MainHelper.GetFileAddress returns a URL unchanged and prefixes anything else with the
        /// file server address.
        /// </summary>
        private string _cphbxdml;
        /// <summary>
        /// 游戏的页面的小图标的存储路径
        /// </summary>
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
        /// <summary>
        /// 游戏的启动器的小图标的存储路径
        /// </summary>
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

        /// <summary>
        /// The three screenshots are separate properties rather than a collection, so each one is
        /// read and bound on its own, and a missing one stays null.
        /// </summary>
        private string _cpjtxltml1;
        /// <summary>
        /// 游戏的截图列表的第一张截图的存储路径
        /// </summary>
        public string cpjtxltml1
        {
            get
            {
                return _cpjtxltml1;
            }
            set
            {
                _cpjtxltml1 = value;
            }
        }

        private string _cpjtxltml2;

        /// <summary>
        /// 游戏的截图列表的第二张截图的存储路径
        /// </summary>
        public string cpjtxltml2
        {
            get
            {
                return _cpjtxltml2;
            }
            set
            {
                _cpjtxltml2 = value;
            }
        }

        private string _cpjtxltml3;

        /// <summary>
        /// 游戏的截图列表的第三张截图的存储路径
        /// </summary>
        public string cpjtxltml3
        {
            get
            {
                return _cpjtxltml3;
            }
            set
            {
                _cpjtxltml3 = value;
            }
        }
    }

    /// <summary>
    /// Response wrapper for accelerator entries. It follows the same info, len, total and p layout
    /// as ModelOnlineGame, with ModelOnlineGameAcceleratorItem entries in p.
    /// </summary>
    public class ModelOnlineGameAccelerator : SystemCommon.HttpRequest.BaseRequestModel
    {
        private ModelOnlineGameAcceleratorData _info;

        /// <summary>
        /// 应用链接地址列表
        /// </summary>
        public ModelOnlineGameAcceleratorData info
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
    /// 游戏加速器列表
    /// </summary>
    public class ModelOnlineGameAcceleratorData
    {
        /// <summary>
        /// Paging fields with the same layout as the game list payload; both are 0 until set.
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
        /// Null until set, as in the game list payload. Assigning a new collection here raises no
        /// notification either.
        /// </summary>
        private ObservableCollection<ModelOnlineGameAcceleratorItem> _p = null;

        /// <summary>
        /// 应用链接地址项列表
        /// </summary>
        public ObservableCollection<ModelOnlineGameAcceleratorItem> p
        {
            get
            {
                return _p;
            }
            set
            {
                _p = value;
            }
        }
    }

    /// <summary>
    /// 游戏加速器列表
    /// </summary>
    public class ModelOnlineGameAcceleratorItem
    {
        /// <summary>
        /// The int fields in this class are 0 when never set, so 0 cannot be told apart from a
        /// missing value.
        /// </summary>
        private int _cpid;
        public int cpid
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

        private int _zzid;
        public int zzid
        {
            get
            {
                return _zzid;
            }
            set
            {
                _zzid = value;
            }
        }

        private int _zzsy;

        public int zzsy
        {
            get
            {
                return _zzsy;
            }
            set
            {
                _zzsy = value;
            }
        }

        /// <summary>
        /// fxdz and zzdz are strings kept as received, and no format is checked here.
        /// </summary>
        private string _fxdz;

        public string fxdz
        {
            get
            {
                return _fxdz;
            }
            set
            {
                _fxdz = value;
            }
        }

        private string _zzdz;

        public string zzdz
        {
            get
            {
                return _zzdz;
            }
            set
            {
                _zzdz = value;
            }
        }
    }


    /// <summary>
    /// Response wrapper for game details, with ModelOnlineGameDetailItem entries in p of its
    /// payload.
    /// </summary>
    public class ModelOnlineGameDetail : SystemCommon.HttpRequest.BaseRequestModel
    {
        private ModelOnlineGameDetailData _info;
        /// <summary>
        /// 详细游戏信息
        /// </summary>
        public ModelOnlineGameDetailData info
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
    /// 游戏详情分页列表
    /// </summary>
    public class ModelOnlineGameDetailData
    {
        /// <summary>
        /// Same paging fields as the other two payloads, 0 until set.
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
        /// Null until set, like p in the other payloads, so an unset page and an empty page stay
        /// distinct.
        /// </summary>
        private ObservableCollection<ModelOnlineGameDetailItem> _p = null;

        /// <summary>
        /// 游戏列表集合
        /// </summary>
        public ObservableCollection<ModelOnlineGameDetailItem> p
        {
            get
            {
                return _p;
            }
            set
            {
                _p = value;
            }
        }
    }
}
