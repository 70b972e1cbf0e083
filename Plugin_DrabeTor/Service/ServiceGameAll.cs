/*
 * Requests one page of entries with act "list_new" and deserializes the JSON body into a
 * ModelGame. Every failure path, whether a transport error, a null deserialization or an
 * exception, still returns a ModelGame with ErrorMsg set, so callers check ErrorMsg instead of
 * catching.
 */
using System;
using Plugin_DrabeTor.Common;
using Plugin_DrabeTor.Model;
using SystemCommon;
using SystemCommon.HttpRequest;

namespace Plugin_DrabeTor.Service
{
    public class ServiceGameAll
    {
        public static ModelGame GetModelGameAll(int PageSize = 20, int ed = -1)
        {
            ModelGame md = new ModelGame();
            try
            {
                DefaultRequestClient client = new DefaultRequestClient(MainHelper.MainServerURL);
                RequestDictionary parameters = new RequestDictionary();
                parameters.Add("tp", CommonBaseHelper.TpValue);
                parameters.Add("act", "list_new");
                parameters.Add("rn", PageSize);
                // ed is sent only when positive, so the default -1 and also 0 both leave it out of
                // the request.
                if (ed > 0)
                {
                    parameters.Add("ed", ed);
                }
                parameters.Add("tn", CommonBaseHelper.TnValue);
                MyResponse resp = client.DoExecute(parameters, RequestType.Json);
                // A transport error returns at once with a fresh model whose info is non-null, so
                // callers can read md.info without a null check.
                if (!string.IsNullOrEmpty(resp.ErrorMsg))
                {
                    md = new ModelGame();
                    md.info = new ModelGameItemData();
                    md.ErrorMsg = resp.ErrorMsg;
                    return md;
                }
                md = JsonHelper.DeserializeJson<ModelGame>(resp.Body);
                if (md == null)
                {
                    md = new ModelGame();
                    md.info = new ModelGameItemData();
                    md.ErrorMsg = "Json转换错误，请检查Json格式";
                }
                // rtn "2" only sets ErrorMsg; whatever info was deserialized is kept as it is.
                if (md.rtn == "2")
                {
                    md.ErrorMsg = "Json转换错误，请检查Json格式";
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a failed deserialization, is logged and turned into the
                // same error-bearing model.
                LogHelper.Error(ex, "");
                md = new ModelGame();
                md.info = new ModelGameItemData();
                md.ErrorMsg = "Json转换错误，请检查Json格式";
            }
            return md;
        }
    }
}
