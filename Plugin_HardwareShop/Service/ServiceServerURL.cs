/*
 * Fetches a server URL collection from the configured service endpoint and caches it in a static
 * field. Later calls reuse the cache unless it is null or carries an error message, in which case
 * the request is sent again. Every failure path stores and returns a collection with an empty info
 * object and ErrorMsg set, so the next call retries.
 */
using Plugin_HardwareShop.Common;
using Plugin_HardwareShop.Model;
using SystemCommon;
using System;
using System.Runtime.CompilerServices;

namespace Plugin_HardwareShop.Service
{
    public class ServiceServerURL
    {
        private const string ServerErrorMessage = "The server did not respond (red62)! Please notify the server administrator.";

        /// <summary>
        /// Holds the last result, whether it succeeded or failed; a non-empty ErrorMsg marks it for
        /// refetching.
        /// </summary>
        private static ModelServerURLCollections _serverURL;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ModelServerURLCollections GetServerURL()
        {
            try
            {
                if (_serverURL == null || !string.IsNullOrEmpty(_serverURL.ErrorMsg))
                {
                    string serviceMethodName = MainHelper.ModelSelfConfig.ServiceCmd;
                    string serviceUrl = MainHelper.ModelSelfConfig.ServiceURL;
                    // The command is appended with no separator, and only when it has non-blank
                    // text.
                    if (serviceMethodName.Trim() != "")
                    {
                        serviceUrl += serviceMethodName;
                    }
                    DefaultRequestClient defClient = new DefaultRequestClient(serviceUrl);
                    RequestDictionary requestDic = new RequestDictionary();

                    requestDic.Add("tp", CommonBaseHelper.TpValue);
                    requestDic.Add("method", "06");
                    requestDic.Add("tn", CommonBaseHelper.TnValue);

                    MyResponse resp = defClient.DoExecute(requestDic, SystemCommon.HttpRequest.RequestType.Default);

                    if (!string.IsNullOrEmpty(resp.ErrorMsg))
                    {
                        // On failure, info is still created so it is non-null on this path.
                        _serverURL = new ModelServerURLCollections();
                        _serverURL.info = new ModelServerURL();

                        _serverURL.ErrorMsg = resp.ErrorMsg;
                        return _serverURL;
                    }

                    _serverURL = JsonHelper.DeserializeJson<ModelServerURLCollections>(resp.Body);

                    if (_serverURL == null)
                    {
                        _serverURL = new ModelServerURLCollections();
                        _serverURL.info = new ModelServerURL();

                        _serverURL.ErrorMsg = ServerErrorMessage;
                    }

                    // A parsed reply whose rtn is "06" is still treated as a server failure.
                    if (_serverURL.rtn == "06")
                    {
                        _serverURL.ErrorMsg = ServerErrorMessage;
                    }

                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, and the caller sees only the fixed error
                // message.
                LogHelper.Error(ex,"");

                _serverURL = new ModelServerURLCollections();
                _serverURL.info = new ModelServerURL();

                _serverURL.ErrorMsg = ServerErrorMessage;
            }
            return _serverURL;
        }
    }
}
