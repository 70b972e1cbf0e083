/*
 * Requests the GetGameType data from the main server by POST and keeps the parsed model in a
 * static field. A call returns the cached model unless none exists yet or it carries an error
 * message; in those cases it requests again. Errors are reported through ErrorMsg on the returned
 * model, never as exceptions.
 */
using Plugin_DrabeTor.Model;
using System;
using Plugin_DrabeTor.Common;
using SystemCommon;
using SystemCommon.HttpRequest;

namespace Plugin_DrabeTor.Service
{
    public class ServiceGameType
    {
        /// <summary>
        /// Process-wide cache; it counts as valid only while its ErrorMsg is empty.
        /// </summary>
        private static ModelGameType _modelGameType;
        /// <summary>
        /// The whole body runs inside a try, so parse or network exceptions also end in a cached
        /// placeholder.
        /// </summary>
        public static ModelGameType GetModelGameType()
        {
            try
            {
                if (_modelGameType == null || !string.IsNullOrEmpty(_modelGameType.ErrorMsg))
                {
                    DefaultRequestClient _client = new DefaultRequestClient(MainHelper.MainServerURL);
                    var _parameterDic = new RequestDictionary();
                    _parameterDic.Add("tpvalue", CommonBaseHelper.TpValue);
                    _parameterDic.Add("ownerid", "");
                    _parameterDic.Add("cmd", "GetGameType");
                    _parameterDic.Add("tnvalue", CommonBaseHelper.TnValue);
                    MyResponse _response = _client.DoExecute(_parameterDic, RequestType.Post);
                    // The request failed: the client's error text is cached with an empty info and
                    // returned without reading the body.
                    if (!string.IsNullOrEmpty(_response.ErrorMsg))
                    {
                        _modelGameType = new ModelGameType();
                        _modelGameType.info = new ModelGameTypeData();
                        _modelGameType.ErrorMsg = _response.ErrorMsg;
                        return _modelGameType;
                    }
                    _modelGameType = JsonHelper.DeserializeJson<ModelGameType>(_response.Body);

                    // Null from the JSON parser becomes a placeholder, which the rtn check below
                    // then reads safely.
                    if (_modelGameType == null)
                    {
                        _modelGameType = new ModelGameType();
                        _modelGameType.info = new ModelGameTypeData();
                        _modelGameType.ErrorMsg = "数据错误";
                    }

                    // A server reply with rtn "0" is kept but flagged with an error, so it is not
                    // reused.
                    if (_modelGameType.rtn == "0")
                    {
                        _modelGameType.ErrorMsg = "数据错误";
                    }
                }

                return _modelGameType;
            }
            catch (Exception ex)
            {
                // Logs the exception, then caches a placeholder so the next call tries the request
                // again.
                LogHelper.Error(ex);
                _modelGameType = new ModelGameType();
                _modelGameType.info = new ModelGameTypeData();
                _modelGameType.ErrorMsg = "数据错误";
            }

            return _modelGameType;
        }
    }
}
