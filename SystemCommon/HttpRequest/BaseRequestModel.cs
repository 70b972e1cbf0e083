using System;

namespace SystemCommon.HttpRequest
{
    /// <summary>
    /// 服务器返回model的基类: rtn is the server's result code ("1" = success); ErrorMsg is empty
    /// until a caller records an error in it.
    /// </summary>
    [Serializable]
    public class BaseRequestModel
    {
        /// <summary>
        /// 服务器返回码
        /// </summary>
        public string rtn { get; set; }

        /// <summary>
        /// 错误信息, "" when there is none.
        /// </summary>
        public string ErrorMsg { get; set; } = "";

        /// <summary>
        /// 返回参数 the server echoes (rp, rp1..rp3) and its version (ver).
        /// </summary>
        public string rp { get; set; }
        public string rp1 { get; set; }
        public string rp2 { get; set; }
        public string rp3 { get; set; }
        public string ver { get; set; }
    }
}
