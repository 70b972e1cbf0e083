/*
 * Holds the response of an application category request: a BaseRequestModel whose info carries the
 * len counter and the collection p of category items, each with an id, a name and an enable state.
 * The properties only store and return their backing fields, so null and 0 stay as the defaults
 * until assigned. p is an ObservableCollection, which notifies on item changes but not when the
 * whole collection is replaced.
 */
using System.Collections.ObjectModel;
using SystemCommon;
using SystemCommon.HttpRequest;

namespace Plugin_ApplicationPlatform.Model
{
    /// <summary>
    /// 应用分类模型
    /// </summary>
    public class ModelApplicationCategory : BaseRequestModel
    {
        private ModelApplicationCategoryData _info = null;
        /// <summary>
        /// 信息
        /// </summary>
        public ModelApplicationCategoryData info
        {
            get { return _info; }
            set { _info = value; }
        }
    }

    public class ModelApplicationCategoryData
    {
        /// <summary>
        /// Defaults to 0 and is not computed from p, so it can differ from p.Count.
        /// </summary>
        private int _len = 0;
        public int len
        {
            get { return _len; }
            set { _len = value; }
        }

        private ObservableCollection<ModelApplicationCategoryItem> _p = null;
        /// <summary>
        /// 应用分类
        /// </summary>
        public ObservableCollection<ModelApplicationCategoryItem> p
        {
            get { return _p; }
            set { _p = value; }
        }
    }

    public class ModelApplicationCategoryItem
    {
        private string _yyflid = null;
        /// <summary>
        /// 应用编号
        /// </summary>
        public string yyflid
        {
            get { return _yyflid; }
            set { _yyflid = value; }
        }

        private string _yyflmc = null;
        /// <summary>
        /// 应用名称
        /// </summary>
        public string yyflmc
        {
            get { return _yyflmc; }
            set { _yyflmc = value; }
        }

        /// <summary>
        /// Kept as a string, so any check of the enable state is a string comparison done by the
        /// caller.
        /// </summary>
        private string _qyzt = null;
        /// <summary>
        /// 启用状态
        /// </summary>
        public string qyzt
        {
            get { return _qyzt; }
            set { _qyzt = value; }
        }
    }
}
