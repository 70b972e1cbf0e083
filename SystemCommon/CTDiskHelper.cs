using System;
using Newtonsoft.Json.Linq;
using SystemCommon.HttpRequest;

namespace SystemCommon
{
    /// <summary>
    /// 城通网盘: turns a cloud-disk share (a file's R1) into a direct download address through the
    /// platform server.
    /// </summary>
    public static class CTDiskHelper
    {
        /// <summary>
        /// The last share parsed and its direct address.
        /// </summary>
        public static Tuple<string, string> Source = Tuple.Create("", "");

        /// <summary>
        /// Asks serverUrl (act=GetCTDiskUrl, share, file) for the direct address, answered as
        /// {"rtn":"1","info":{"url":...}}. Source is set only on success.
        /// </summary>
        public static void ParseDownLoadUrl(string share, string fileName, string serverUrl)
        {
            try
            {
                var dic = new RequestDictionary();
                dic.Add("tp", CommonBaseHelper.TpValue);
                dic.Add("act", "GetCTDiskUrl");
                dic.Add("share", share);
                dic.Add("file", fileName);
                dic.Add("tn", CommonBaseHelper.TnValue);
                var response = new DefaultRequestClient(serverUrl).DoExecute(dic, RequestType.GET);
                if (response.ErrorMsg != "")
                {
                    return;
                }
                var json = JObject.Parse(response.Body);
                var url = (string)json.SelectToken("info.url");
                if ((string)json["rtn"] == "1" && !string.IsNullOrEmpty(url))
                {
                    Source = Tuple.Create(share, url);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, share);
            }
        }
    }
}
