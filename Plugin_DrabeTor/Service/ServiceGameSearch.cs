/*
 * Builds parameter sets for two requests against MainHelper.MainServerURL and maps the JSON
 * replies to models. GetModelGame runs a filtered "list_new" query by cl and bq; GetAllModelGame
 * asks for three lists in one "structs" call. Both follow the same error pattern: an early return
 * with the client's message on a transport error, and a fresh model with a non-null info and a
 * fixed JSON error message when deserialization gives null or anything throws. rtn "2" also sets
 * that message.
 */
using System;
using Plugin_DrabeTor.Common;
using Plugin_DrabeTor.Model;
using SystemCommon;
using SystemCommon.HttpRequest;

namespace Plugin_DrabeTor.Service
{
    public class ServiceGameSearch
    {
        /// <summary>
        /// PageSize defaults to 10 here, while ServiceGameAll.GetModelGameAll uses 20 for the same
        /// act.
        /// </summary>
        public static ModelGame GetModelGame(string cl = "", string bq = "", int ed = -1, int PageSize = 10)
        {
            ModelGame md = new ModelGame();
            try
            {
                DefaultRequestClient client = new DefaultRequestClient(MainHelper.MainServerURL);
                RequestDictionary parameters = new RequestDictionary();
                parameters.Add("tp", CommonBaseHelper.TpValue);
                parameters.Add("act", "list_new");
                parameters.Add("rn", PageSize);
                // Trim(',') strips only leading and trailing commas, e.g. ",3,5," becomes "3,5";
                // inner commas stay. A null cl or bq throws here and ends up as the JSON error
                // message through the catch block.
                parameters.Add("cl", cl.Trim(','));
                // bq is sent even when empty, so the key is always present in the request.
                parameters.Add("bq", bq.Trim(','));
                // As in ServiceGameAll, ed is added only when greater than zero.
                if (ed > 0)
                {
                    parameters.Add("ed", ed);
                }
                parameters.Add("tn", CommonBaseHelper.TnValue);
                MyResponse resp = client.DoExecute(parameters, RequestType.Json);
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
                // The rtn check runs after the null check, so it always sees a non-null model.
                if (md.rtn == "2")
                {
                    md.ErrorMsg = "Json转换错误，请检查Json格式";
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
                md = new ModelGame();
                md.info = new ModelGameItemData();
                md.ErrorMsg = "Json转换错误，请检查Json格式";
            }
            return md;
        }
        /// <summary>
        /// 获取配角的数据跟相关的游戏类别标签等数据
        /// </summary>
        /// <returns></returns>
        public static ModelGameAllList GetAllModelGame()
        {
            ModelGameAllList md = new ModelGameAllList();
            try
            {
                DefaultRequestClient client = new DefaultRequestClient(MainHelper.MainServerURL);
                RequestDictionary parameters = new RequestDictionary();
                parameters.Add("tp", CommonBaseHelper.TpValue);
                parameters.Add("act", "structs");
                // The three list names travel as one comma-separated value, so a single request
                // returns all of them inside one ModelGameAllData.
                parameters.Add("type", "classify_list,tag_list,recommend_list");
                parameters.Add("tn", CommonBaseHelper.TnValue);
                MyResponse resp = client.DoExecute(parameters, RequestType.Json);
                if (!string.IsNullOrEmpty(resp.ErrorMsg))
                {
                    md = new ModelGameAllList();
                    md.info = new ModelGameAllData();
                    md.ErrorMsg = resp.ErrorMsg;
                    return md;
                }
                md = JsonHelper.DeserializeJson<ModelGameAllList>(resp.Body);
                if (md == null)
                {
                    md = new ModelGameAllList();
                    md.info = new ModelGameAllData();
                    md.ErrorMsg = "Json转换错误，请检查Json格式";
                }
                // rtn "2" sets the error message but leaves the deserialized info in place for the
                // caller to inspect.
                if (md.rtn == "2")
                {
                    md.ErrorMsg = "Json转换错误，请检查Json格式";
                }
            }
            catch (Exception ex)
            {
                // On any exception the caller gets an empty ModelGameAllData instead of null,
                // together with the error text.
                LogHelper.Error(ex, "");
                md = new ModelGameAllList();
                md.info = new ModelGameAllData();
                md.ErrorMsg = "Json转换错误，请检查Json格式";
            }
            return md;
        }
    }
}
