/*
 * Holds a reply's numeric result code and message; both properties just read and write their
 * fields with no checks, so a fresh instance reports 0 and null.
 */
namespace OnlinePlatform.Models
{
    public class BaseAck
    {
        private int _ResultCode;
        private string _ResultMsg;
        public int ResultCode
        {
            get
            {
                return _ResultCode;
            }
            set
            {
                _ResultCode = value;
            }
        }
        public string ResultMsg
        {
            get
            {
                return _ResultMsg;
            }
            set
            {
                _ResultMsg = value;
            }
        }

    }
}
