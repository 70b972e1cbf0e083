/*
 * Requests the SearchGameBiaoQian data from the main server with a POST and keeps the parsed model
 * in a static field, so later calls reuse it. A cached model is requested again on the next call
 * whenever it is missing or carries an error message. Failures are therefore retried, while a good
 * result stays for the life of the process.
 */
using Plugin_DrabeTor.Model;
using System;
using Plugin_DrabeTor.Common;
using SystemCommon;
using SystemCommon.HttpRequest;

namespace Plugin_DrabeTor.Service
{
    public class ServiceGameBiaoQian
    {
        /// <summary>
        /// Shared by every caller; a non-empty ErrorMsg on it marks the cached entry as failed.
        /// </summary>
        private static ModelGameBiaoQian ModelGameBiaoQian;
        /// <summary>
        /// Never throws: any exception is logged and replaced by a placeholder model with an empty
        /// info and an error text, which is both stored and returned.
        /// </summary>
        public static ModelGameBiaoQian GetModelGameBiaoQian()
        {
            try
            {
                if (ModelGameBiaoQian == null || !string.IsNullOrEmpty(ModelGameBiaoQian.ErrorMsg))
                {
                    DefaultRequestClient _client = new DefaultRequestClient(MainHelper.MainServerURL);
                    var _parameterDic = new RequestDictionary();
                    _parameterDic.Add("tpvalue", CommonBaseHelper.TpValue);
                    _parameterDic.Add("ownerid", "");
                    _parameterDic.Add("cmd", "SearchGameBiaoQian");
                    _parameterDic.Add("tnvalue", CommonBaseHelper.TnValue);
                    MyResponse _response = _client.DoExecute(_parameterDic, RequestType.Post);
                    // A request error is stored rather than thrown, with an empty info so callers
                    // reading info do not meet null; the stored error forces a new request next
                    // time.
                    if (!string.IsNullOrEmpty(_response.ErrorMsg))
                    {
                        ModelGameBiaoQian = new ModelGameBiaoQian();
                        ModelGameBiaoQian.info = new ModelGameBiaoQianData();
                        ModelGameBiaoQian.ErrorMsg = _response.ErrorMsg;
                        return ModelGameBiaoQian;
                    }
                    ModelGameBiaoQian = JsonHelper.DeserializeJson<ModelGameBiaoQian>(_response.Body);

                    // A body that deserializes to null gets the same placeholder, so the rtn check
                    // below always has an object.
                    if (ModelGameBiaoQian == null)
                    {
                        ModelGameBiaoQian = new ModelGameBiaoQian();
                        ModelGameBiaoQian.info = new ModelGameBiaoQianData();
                        ModelGameBiaoQian.ErrorMsg = "数据错误";
                    }

                    // An rtn of "0" counts as failure: the parsed data is kept, but the error text
                    // makes the next call fetch again.
                    if (ModelGameBiaoQian.rtn == "0")
                    {
                        ModelGameBiaoQian.ErrorMsg = "数据错误";
                    }
                }

                return ModelGameBiaoQian;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                ModelGameBiaoQian = new ModelGameBiaoQian();
                ModelGameBiaoQian.info = new ModelGameBiaoQianData();
                ModelGameBiaoQian.ErrorMsg = "数据错误";
            }

            return ModelGameBiaoQian;
        }
    }
}
