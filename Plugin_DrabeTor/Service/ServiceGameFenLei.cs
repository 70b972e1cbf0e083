/*
 * Fetches the game list for the fixed id "1" from the main server and keeps it in a static field.
 * Later calls return that cached instance without a request, unless nothing is cached yet or the
 * cached result has an ErrorMsg. Failures are cached too, so they are retried on the next call.
 * Error handling otherwise matches the other services: a non-null model with an empty info and
 * ErrorMsg set.
 */
using Plugin_DrabeTor.Common;
using Plugin_DrabeTor.Model;
using SystemCommon;
using SystemCommon.HttpRequest;
using System;

namespace Plugin_DrabeTor.Service
{
    public class ServiceGameFenLei
    {
        /// <summary>
        /// The same instance is handed to every caller, so changing it changes what later calls
        /// return.
        /// </summary>
        private static ModelGameFenLei ModelGameFenLei;
        public static ModelGameFenLei GetModelGameFenLei()
        {
            try {
                // A cached result with an empty ErrorMsg is kept indefinitely; there is no expiry.
                if (ModelGameFenLei == null || !string.IsNullOrEmpty(ModelGameFenLei.ErrorMsg))
                {
                    SystemCommon.DefaultRequestClient client = new SystemCommon.DefaultRequestClient(MainHelper.MainServerURL);
                    SystemCommon.RequestDictionary dic = new SystemCommon.RequestDictionary();
                    dic.Add("tp", SystemCommon.CommonBaseHelper.TpValue);
                    dic.Add("n", "game");
                    dic.Add("id", "1");
                    dic.Add("tn", SystemCommon.CommonBaseHelper.TnValue);
                    SystemCommon.MyResponse resp = client.DoExecute(dic, RequestType.Post);
                    if (!string.IsNullOrEmpty(resp.ErrorMsg))
                    {
                        // Storing the failure in the cache field lets the check above trigger a
                        // retry on the next call.
                        ModelGameFenLei = new Model.ModelGameFenLei();
                        ModelGameFenLei.info = new ModelGameFenLeiData();
                        ModelGameFenLei.ErrorMsg = resp.ErrorMsg;
                        return ModelGameFenLei;
                    }
                    ModelGameFenLei = SystemCommon.JsonHelper.DeserializeJson<Model.ModelGameFenLei>(resp.Body);
                    if (ModelGameFenLei == null)
                    {
                        ModelGameFenLei = new Model.ModelGameFenLei();
                        ModelGameFenLei.info = new ModelGameFenLeiData();
                        ModelGameFenLei.ErrorMsg = "服务请求失败";
                    }
                    // Setting ErrorMsg here also marks the cached result for refetch on the next
                    // call.
                    if (ModelGameFenLei.rtn == "14")
                    {
                        ModelGameFenLei.ErrorMsg = "服务请求失败";
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
                // The failure replaces the cached value, so the next call retries the request.
                ModelGameFenLei = new Model.ModelGameFenLei();
                ModelGameFenLei.info = new ModelGameFenLeiData();
                ModelGameFenLei.ErrorMsg = "服务请求失败";
            }

            return ModelGameFenLei;
        }
    }
}
