/*
 * Sends parameters to one fixed server address and returns the reply text in a MyResponse.
 * DoExecute decides how many attempts to make and calls Send for each one. Send escapes the
 * parameters, places them in the URL or the body depending on the request type, and turns any
 * exception into ErrorMsg. The only state is the URL fixed at construction and Timeout, which is
 * read on every attempt.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using SystemCommon.HttpRequest;

namespace SystemCommon
{
    /// <summary>
    /// 默认的HTTP请求客户端: sends a RequestDictionary to one server URL and hands back the reply
    /// text. Errors never throw: they come back in MyResponse.ErrorMsg.
    /// </summary>
    public class DefaultRequestClient
    {
        private readonly string _url;

        /// <summary>
        /// 请求超时(毫秒)
        /// </summary>
        public int Timeout { get; set; } = 15000;

        public DefaultRequestClient(string url)
        {
            _url = url;
        }

        /// <summary>
        /// 是否连接网络
        /// </summary>
        public static bool CheckConnectedWeb()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }

        /// <summary>
        /// 执行请求. Default, GET and Stable send the parameters in the query string, Post/POST
        /// form-encoded in the body, Json as a JSON object in the body.
        /// </summary>
        public MyResponse DoExecute(RequestDictionary dic, RequestType type = RequestType.Default)
        {
            // Stable makes up to three attempts; every other type makes one.
            var tries = type == RequestType.Stable ? 3 : 1;
            MyResponse response = null;
            for (int i = 0; i < tries; i++)
            {
                response = Send(dic, type);
                // A reply with an empty ErrorMsg ends the retries early; otherwise the last failed
                // reply is returned.
                if (response.ErrorMsg == "")
                {
                    break;
                }
            }
            return response;
        }

        private MyResponse Send(RequestDictionary dic, RequestType type)
        {
            var response = new MyResponse();
            try
            {
                // A null dictionary gives an empty query. Keys and values are percent-escaped, and
                // a null value becomes an empty string.
                var query = string.Join("&", (dic ?? new RequestDictionary()).Select(x => Uri.EscapeDataString(x.Key) + "=" + Uri.EscapeDataString(Convert.ToString(x.Value) ?? "")));
                var isBody = type == RequestType.POST || type == RequestType.Json;
                var url = _url;
                if (!isBody && query != "")
                {
                    url += (url.Contains("?") ? "&" : "?") + query;
                }
                var request = (HttpWebRequest)WebRequest.Create(url);
                // Timeout is in milliseconds and applies to each attempt separately.
                request.Timeout = Timeout;
                request.Method = isBody ? "POST" : "GET";
                if (isBody)
                {
                    var body = type == RequestType.Json ? JsonHelper.SerializeJson(dic) : query;
                    request.ContentType = type == RequestType.Json ? "application/json; charset=utf-8" : "application/x-www-form-urlencoded; charset=utf-8";
                    var bytes = Encoding.UTF8.GetBytes(body);
                    using (var stream = request.GetRequestStream())
                    {
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }
                using (var webResponse = (HttpWebResponse)request.GetResponse())
                using (var reader = new StreamReader(webResponse.GetResponseStream(), Encoding.UTF8))
                {
                    // The reply is decoded as UTF-8 whatever charset the server declares.
                    response.Body = reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, _url);
                // GetResponse throws on HTTP error statuses, so those failures also end up here as
                // ErrorMsg.
                response.ErrorMsg = ex.Message;
            }
            return response;
        }
    }
}
