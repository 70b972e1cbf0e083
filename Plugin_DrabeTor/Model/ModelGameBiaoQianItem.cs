/*
 * Carries three string values, bqid, bqmc and qyzt, through plain get/set properties; nothing
 * parses or checks them, so unset values stay null.
 */
namespace Plugin_DrabeTor.Model
{
    public class ModelGameBiaoQianItem
    {
        private string _bqid;

        public string bqid
        {
            get { return _bqid; }
            set { _bqid = value; }
        }

        private string _bqmc;

        public string bqmc
        {
            get { return _bqmc; }
            set { _bqmc = value; }
        }

        private string _qyzt;

        public string qyzt
        {
            get { return _qyzt; }
            set { _qyzt = value; }
        }
    }
}
