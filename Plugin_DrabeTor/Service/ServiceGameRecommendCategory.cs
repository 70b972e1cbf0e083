/*
 * Requests games for one flid value from the main server and deserializes the JSON reply into
 * ModelGame. Failures are not thrown to the caller: transport errors, a null parse and exceptions
 * each give a new model with an empty info and ErrorMsg set. Nothing is cached, so each call makes
 * a request.
 */
using Plugin_DrabeTor.Common;
using Plugin_DrabeTor.Model;
using SystemCommon;
using SystemCommon.HttpRequest;
using System;

namespace Plugin_DrabeTor.Service
{
    public class ServiceGameRecommendCategory
    {

        /// <summary>
        /// flid is posted as a string; omitting it sends "1000000".
        /// </summary>
        public static ModelGame GetCategoryGame(string flid = "1000000")
        {
            ModelGame model = new ModelGame();
            try
            {
                DefaultRequestClient client = new DefaultRequestClient(MainHelper.MainServerURL);
                RequestDictionary dic = new RequestDictionary();
                dic.Add("tp", CommonBaseHelper.TpValue);
                // No c field is sent here, unlike the accelerator and video requests.
                dic.Add("n", "game");
                dic.Add("flid", flid);
                dic.Add("tn", CommonBaseHelper.TnValue);
                MyResponse resp = client.DoExecute(dic, RequestType.Post);
                if (!string.IsNullOrEmpty(resp.ErrorMsg))
                {
                    model = new ModelGame();
                    model.info = new ModelGameItemData();
                    model.ErrorMsg = resp.ErrorMsg;
                    return model;
                }
                model = SystemCommon.JsonHelper.DeserializeJson<ModelGame>(resp.Body);
                if (model == null)
                {
                    model = new ModelGame();
                    model.info = new ModelGameItemData();
                    model.ErrorMsg = "服务请求失败";
                }
                // An rtn of "14" marks failure even after a successful parse; the parsed info is
                // kept.
                if (model.rtn == "14")
                {
                    model.ErrorMsg = "服务请求失败";
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
                model = new ModelGame();
                model.info = new ModelGameItemData();
                model.ErrorMsg = "服务请求失败";
            }

            return model;
        }
    }
}
