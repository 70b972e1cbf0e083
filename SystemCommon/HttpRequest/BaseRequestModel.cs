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
    }
}
