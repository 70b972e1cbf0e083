/*
 * Requests the set of server addresses (defaultserver, fileserver, userserver) with op "1" and
 * caches the result in a static field. The address is built from ModelSelfConfig here, not through
 * MainHelper.MainServerURL. A transport error, a null body or an exception leaves an empty info
 * with ErrorMsg set. A stored result carrying ErrorMsg is requested again on the next call.
 */
using System;
using SystemCommon;
using SystemCommon.HttpRequest;
using Plugin_User.Model;
using Plugin_User.Common;


namespace Plugin_User.Service
{
    /// <summary>
    /// 返回默认的几种服务器地址
    /// </summary>
    public class ServiceServerURL
    {
        /// <summary>
        /// Separate from the copy in MainHelper; both refetch while ErrorMsg is set.
        /// </summary>
        private static ModelServerURLCollections _serverURL;

        public static ModelServerURLCollections GetServerURL()
        {
            try
            {
                if (_serverURL == null || !string.IsNullOrEmpty(_serverURL.ErrorMsg))
                {
                    string cmd = MainHelper.ModelSelfConfig.ServiceCmd;
                    string mainUrl = MainHelper.ModelSelfConfig.ServiceURL;
                    // ServiceCmd is checked after Trim here, so a whitespace-only value such as "
                    // " is not appended, while MainServerURL would append it.
                    if (cmd.Trim() != "")
                    {
                        mainUrl += cmd;
                    }
                    DefaultRequestClient client = new DefaultRequestClient(mainUrl);

                    RequestDictionary reqDic = new RequestDictionary();
                    reqDic.Add("tp", CommonBaseHelper.TpValue);
                    reqDic.Add("op", "1");
                    reqDic.Add("tn", CommonBaseHelper.TnValue);

                    MyResponse resp = client.DoExecute(reqDic, RequestType.POST);

                    if (!string.IsNullOrEmpty(resp.ErrorMsg))
                    {
                        _serverURL = new ModelServerURLCollections();
                        _serverURL.info = new ModelServerURL();
                        _serverURL.ErrorMsg = resp.ErrorMsg;
                        return _serverURL;
                    }

                    _serverURL = JsonHelper.DeserializeJson<ModelServerURLCollections>(resp.Body);

                    // An empty body deserializing to null gets a substitute with an empty info, so
                    // info is not null on this path.
                    if (_serverURL == null)
                    {
                        _serverURL = new ModelServerURLCollections();
                        _serverURL.info = new ModelServerURL();
                        _serverURL.ErrorMsg = "远程调用服务异常，请重新尝试！";
                    }

                    // An rtn of "1" keeps the deserialized info but marks the result as an error,
                    // so it is fetched again on the next call.
                    if (_serverURL.rtn == "1")
                    {
                        _serverURL.ErrorMsg = "远程调用服务异常，请重新尝试！";
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
                _serverURL = new ModelServerURLCollections();
                _serverURL.info = new ModelServerURL();
                _serverURL.ErrorMsg = "远程调用服务异常，请重新尝试！";
            }
            return _serverURL;
        }
    }
}
