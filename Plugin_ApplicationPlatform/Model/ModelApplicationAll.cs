/*
 * Holds the response of an application list request: a BaseRequestModel whose info carries the len
 * and total counters and the collection p of application items. Every member is a plain
 * field-backed property with no logic, so whatever the caller assigns is kept as is. p is an
 * ObservableCollection, so adding or removing items raises change notifications, but replacing p
 * or any other property does not, because these classes do not implement property change
 * notification.
 */
using System.Collections.ObjectModel;
using SystemCommon;
using SystemCommon.HttpRequest;
namespace Plugin_ApplicationPlatform.Model
{
    /// <summary>
    /// 应用中心集合模型
    /// </summary>
    public class ModelApplicationAll : BaseRequestModel
    {
        /// <summary>
        /// Stays null until assigned, so callers must check it before reading len, total or p.
        /// </summary>
        private ModelApplicationlData _info = null;
        /// <summary>
        /// 信息
        /// </summary>
        public ModelApplicationlData info
        {
            get { return _info; }
            set { _info = value; }
        }
    }

    public class ModelApplicationlData
    {
        private int _len = 0;
        /// <summary>
        /// An int that stays 0 when never assigned, so 0 can mean either an empty result or a
        /// missing value.
        /// </summary>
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
        /// Null until assigned, unlike len and total, which default to 0.
        /// </summary>
        private ObservableCollection<ModelApplicationItem> _p = null;
        /// <summary>
        /// 应用列表
        /// </summary>
        public ObservableCollection<ModelApplicationItem> p
        {
            get { return _p; }
            set { _p = value; }
        }
    }

    /// <summary>
    /// 应用项
    /// </summary>
    public class ModelApplicationItem
    {
        /// <summary>
        /// Every field except scsj is a string, so counts such as xzcs and the xhjf cost must be
        /// parsed by the caller before any arithmetic.
        /// </summary>
        private string _yymkid = null;
        /// <summary>
        /// 应用编码
        /// </summary>
        public string yymkid
        {
            get { return _yymkid; }
            set { _yymkid = value; }
        }

        private string _yymkmc = null;
        /// <summary>
        /// 应用名称
        /// </summary>
        public string yymkmc
        {
            get { return _yymkmc; }
            set { _yymkmc = value; }
        }

        private string _yymkdx = null;
        /// <summary>
        /// 应用地址
        /// </summary>
        public string yymkdx
        {
            get { return _yymkdx; }
            set { _yymkdx = value; }
        }

        private string _yybbh = null;
        /// <summary>
        /// 应用版本号
        /// </summary>
        public string yybbh
        {
            get { return _yybbh; }
            set { _yybbh = value; }
        }

        private string _yymd5 = null;
        /// <summary>
        /// 应用md5值
        /// </summary>
        public string yymd5
        {
            get { return _yymd5; }
            set { _yymd5 = value; }
        }

        private string _qzsjbj = null;
        /// <summary>
        /// 是否强制升级版本
        /// </summary>
        public string qzsjbj
        {
            get { return _qzsjbj; }
            set { _qzsjbj = value; }
        }

        /// <summary>
        /// A DateTime value type, so it holds DateTime.MinValue rather than null when never set.
        /// </summary>
        private System.DateTime _scsj;
        /// <summary>
        /// 生成时间
        /// </summary>
        public System.DateTime scsj
        {
            get { return _scsj; }
            set { _scsj = value; }
        }

        private string _xzcs = null;
        /// <summary>
        /// 下载次数
        /// </summary>
        public string xzcs
        {
            get { return _xzcs; }
            set { _xzcs = value; }
        }

        private string _xhjf = null;
        /// <summary>
        /// 下载消耗金币
        /// </summary>
        public string xhjf
        {
            get { return _xhjf; }
            set { _xhjf = value; }
        }

        private string _kffw = null;
        /// <summary>
        /// 开放范围
        /// </summary>
        public string kffw
        {
            get { return _kffw; }
            set { _kffw = value; }
        }

        private string _cphbxdml = null;
        /// <summary>
        /// 测评红包下单目录
        /// </summary>
        public string cphbxdml
        {
            get { return _cphbxdml; }
            set { _cphbxdml = value; }
        }

        private string _zhpj = null;
        public string zhpj
        {
            get { return _zhpj; }
            set { _zhpj = value; }
        }
    }

}
