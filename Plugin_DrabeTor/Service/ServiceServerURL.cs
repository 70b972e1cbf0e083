/*
 * Fetches the server URL collection from the address in the plugin's own configuration and keeps
 * it in a static field. Unlike the other requests it sends no cmd parameter; instead, a non-blank
 * ServiceCmd is appended to the base URL. The cached collection is reused until it carries an
 * error message, and then it is requested again.
 */
using Plugin_DrabeTor.Model;
using System;
using Plugin_DrabeTor.Common;
using SystemCommon;
using SystemCommon.HttpRequest;

namespace Plugin_DrabeTor.Service
{
    public class ServiceServerURL
    {
        /// <summary>
        /// Shared cache; a non-empty ErrorMsg makes the next call refetch.
        /// </summary>
        private static ModelServerURLCollections _serverURL;
        /// <summary>
        /// Never throws: errors become a collection with an empty info and an error message, which
        /// is both stored and returned.
        /// </summary>
        public static ModelServerURLCollections GetServerURL()
        {
            try
            {
                if (_serverURL == null || !string.IsNullOrEmpty(_serverURL.ErrorMsg))
                {
                    var cmd = MainHelper.ModelSelfConfig.ServiceCmd;

                    var baseUrl = MainHelper.ModelSelfConfig.ServiceURL;
                    // Whitespace-only commands are ignored, e.g. a ServiceCmd of "  " trims to ""
                    // and the base URL is used alone; a null ServiceCmd throws here and ends in
                    // the catch block.
                    if (cmd.Trim() != "")
                    {
                        baseUrl += cmd;
                    }

                    DefaultRequestClient _client = new DefaultRequestClient(baseUrl);
                    var _parameterDic = new RequestDictionary();
                    _parameterDic.Add("tpvalue", CommonBaseHelper.TpValue);
                    _parameterDic.Add("ownerid", "");
                    _parameterDic.Add("tnvalue", CommonBaseHelper.TnValue);
                    MyResponse _response = _client.DoExecute(_parameterDic, RequestType.Post);
                    // A request error is cached with an empty info, so callers can read info
                    // without a null check; the next call retries.
                    if (!string.IsNullOrEmpty(_response.ErrorMsg))
                    {
                        _serverURL = new ModelServerURLCollections();
                        _serverURL.info = new ModelServerURL();
                        _serverURL.ErrorMsg = _response.ErrorMsg;
                        return _serverURL;
                    }
                    _serverURL = JsonHelper.DeserializeJson<ModelServerURLCollections>(_response.Body);

                    // A body that parses to null is replaced by a placeholder before rtn is read.
                    if (_serverURL == null)
                    {
                        _serverURL = new ModelServerURLCollections();
                        _serverURL.info = new ModelServerURL();
                        _serverURL.ErrorMsg = "数据错误";
                    }

                    // rtn "0" means the server rejected the request; the flagged result is
                    // returned but not reused.
                    if (_serverURL.rtn == "0")
                    {
                        _serverURL.ErrorMsg = "数据错误";
                    }
                }

                return _serverURL;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                _serverURL = new ModelServerURLCollections();
                _serverURL.info = new ModelServerURL();
                _serverURL.ErrorMsg = "数据错误";
            }

            return _serverURL;
        }
    }
}
