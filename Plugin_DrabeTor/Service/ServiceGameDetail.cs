/*
 * Fetches one entry by id with act "item" and deserializes it into a ModelGameDetail. Each failure
 * route returns a ModelGameDetail with a non-null info and ErrorMsg set, so callers decide success
 * by checking ErrorMsg.
 */
using System;
using Plugin_DrabeTor.Common;
using Plugin_DrabeTor.Model;
using SystemCommon;
using SystemCommon.HttpRequest;

namespace Plugin_DrabeTor.Service
{
    public class ServiceGameDetail
    {
        public static ModelGameDetail GetModelGameDetail(int id)
        {
            ModelGameDetail md = new ModelGameDetail();
            try
            {
                DefaultRequestClient client = new DefaultRequestClient(MainHelper.MainServerURL);
                RequestDictionary parameters = new RequestDictionary();
                parameters.Add("tp", CommonBaseHelper.TpValue);
                parameters.Add("act", "item");
                // id is always sent, with no range check, so 0 or a negative value goes to the
                // server unchanged.
                parameters.Add("id", id);
                parameters.Add("tn", CommonBaseHelper.TnValue);
                MyResponse resp = client.DoExecute(parameters, RequestType.Json);
                // On a transport error the method returns early with the client's own message
                // rather than the JSON message used below.
                if (!string.IsNullOrEmpty(resp.ErrorMsg))
                {
                    md = new ModelGameDetail();
                    md.info = new ModelGameDetailData();
                    md.ErrorMsg = resp.ErrorMsg;
                    return md;
                }
                md = JsonHelper.DeserializeJson<ModelGameDetail>(resp.Body);
                if (md == null)
                {
                    md = new ModelGameDetail();
                    md.info = new ModelGameDetailData();
                    md.ErrorMsg = "Json转换错误，请检查Json格式";
                }
                // rtn "2" marks an error while keeping the deserialized info, unlike the null case
                // above, which replaces it with an empty one.
                if (md.rtn == "2")
                {
                    md.ErrorMsg = "Json转换错误，请检查Json格式";
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and replaced by an empty detail model, so nothing
                // propagates to the caller.
                LogHelper.Error(ex, "");
                md = new ModelGameDetail();
                md.info = new ModelGameDetailData();
                md.ErrorMsg = "Json转换错误，请检查Json格式";
            }
            return md;
        }
    }
}
