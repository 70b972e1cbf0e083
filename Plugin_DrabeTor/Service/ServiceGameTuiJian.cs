/*
 * Requests the GetTuiJianGameType data from the main server by POST and caches the parsed model in
 * a static field. The request is sent only while no model is cached or the cached one holds an
 * error message. Every failure path leaves a model with an empty info and an error text, so
 * callers can check ErrorMsg instead of catching exceptions.
 */
using Plugin_DrabeTor.Model;
using System;
using Plugin_DrabeTor.Common;
using SystemCommon;
using SystemCommon.HttpRequest;

namespace Plugin_DrabeTor.Service
{
    public class ServiceGameTuiJian
    {
        /// <summary>
        /// Single cache for all callers; it is replaced on every request, whether the request
        /// succeeds or fails.
        /// </summary>
        private static ModelGameTuiJian _modelGameTuiJian;
        /// <summary>
        /// Returns at once when a cached model has no error; otherwise it builds the request,
        /// parses the reply and stores the outcome.
        /// </summary>
        public static ModelGameTuiJian GetModelGameTuiJian()
        {
            try
            {
                if (_modelGameTuiJian == null || !string.IsNullOrEmpty(_modelGameTuiJian.ErrorMsg))
                {
                    DefaultRequestClient _client = new DefaultRequestClient(MainHelper.MainServerURL);
                    var _parameterDic = new RequestDictionary();
                    _parameterDic.Add("tpvalue", CommonBaseHelper.TpValue);
                    _parameterDic.Add("ownerid", "");
                    _parameterDic.Add("cmd", "GetTuiJianGameType");
                    _parameterDic.Add("tnvalue", CommonBaseHelper.TnValue);
                    MyResponse _response = _client.DoExecute(_parameterDic, RequestType.Post);
                    // On a request error the server body is not parsed; the placeholder keeps the
                    // client's message, so callers see the real cause.
                    if (!string.IsNullOrEmpty(_response.ErrorMsg))
                    {
                        _modelGameTuiJian = new ModelGameTuiJian();
                        _modelGameTuiJian.info = new ModelGameTuiJianData();
                        _modelGameTuiJian.ErrorMsg = _response.ErrorMsg;
                        return _modelGameTuiJian;
                    }
                    _modelGameTuiJian = JsonHelper.DeserializeJson<ModelGameTuiJian>(_response.Body);

                    // A null result from deserialization is turned into a placeholder so later
                    // member access cannot fail.
                    if (_modelGameTuiJian == null)
                    {
                        _modelGameTuiJian = new ModelGameTuiJian();
                        _modelGameTuiJian.info = new ModelGameTuiJianData();
                        _modelGameTuiJian.ErrorMsg = "数据错误";
                    }

                    // rtn "0" marks a rejected reply; setting ErrorMsg here means the same data is
                    // requested again on the next call.
                    if (_modelGameTuiJian.rtn == "0")
                    {
                        _modelGameTuiJian.ErrorMsg = "数据错误";
                    }
                }

                return _modelGameTuiJian;
            }
            catch (Exception ex)
            {
                // Swallows the exception after logging and caches a placeholder, so the following
                // call retries.
                LogHelper.Error(ex);
                _modelGameTuiJian = new ModelGameTuiJian();
                _modelGameTuiJian.info = new ModelGameTuiJianData();
                _modelGameTuiJian.ErrorMsg = "数据错误";
            }

            return _modelGameTuiJian;
        }
    }
}
