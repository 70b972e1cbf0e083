using System.Collections.ObjectModel;
using SystemCommon;
using SystemCommon.HttpRequest;

namespace Plugin_ApplicationPlatform.Model
{
    /// <summary>
    /// 应用中心列表详情模型
    /// </summary>
    public class ModelApplicationDetail : BaseRequestModel
    {
        private ModelApplicationDetailData _info = null;
        /// <summary>
        /// 信息
        /// </summary>
        public ModelApplicationDetailData info
        {
            get { return _info; }
            set { _info = value; }
        }
    }

    /// <summary>
    /// Detail payload with the same len, total and p shape as the list payload.
    /// </summary>
    public class ModelApplicationDetailData
    {
        private int _len = 0;
        public int len
        {
            get { return _len; }
            set { _len = value; }
        }

        private int _total = 0;
        public int total
        {
            get { return _total; }
            set { _total = value; }
        }

        /// <summary>
        /// Null until set. Check it before iterating or binding.
        /// </summary>
        private ObservableCollection<ModelApplicationDetailItem> _p = null;
        public ObservableCollection<ModelApplicationDetailItem> p
        {
            get { return _p; }
            set { _p = value; }
        }
    }
}
