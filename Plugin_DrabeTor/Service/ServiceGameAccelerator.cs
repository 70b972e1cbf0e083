/*
 * Fetches data for one id from the main server by posting a game request with c set to
 * getGameHelper, then deserializes the JSON body into ModelGameAccelerator. Every path returns a
 * non-null model: a transport error, a body that parses to null and a thrown exception each yield
 * a new model with an empty info and ErrorMsg set, so callers test ErrorMsg instead of catching.
 */
using Plugin_DrabeTor.Common;
using Plugin_DrabeTor.Model;
using SystemCommon;
using SystemCommon.HttpRequest;
using System;

namespace Plugin_DrabeTor.Service
{
    public class ServiceGameAccelerator
    {

        /// <summary>
        /// The id is posted as flid; tp and tn come from the shared helper values.
        /// </summary>
        public static ModelGameAccelerator GetModelGameAccelerator(int id)
        {
            ModelGameAccelerator model = new ModelGameAccelerator();
            try
            {
                DefaultRequestClient client = new DefaultRequestClient(MainHelper.MainServerURL);
                RequestDictionary dic = new RequestDictionary();
                dic.Add("tp", CommonBaseHelper.TpValue);
                dic.Add("n", "game");
                dic.Add("c", "getGameHelper");
                dic.Add("flid", id);
                dic.Add("tn", CommonBaseHelper.TnValue);
                MyResponse resp = client.DoExecute(dic, RequestType.Post);
                if (!string.IsNullOrEmpty(resp.ErrorMsg))
                {
                    // Returns early with the client's own error text rather than the fixed failure
                    // message used below.
                    model = new ModelGameAccelerator();
                    model.info = new ModelGameAcceleratorItemData();
                    model.ErrorMsg = resp.ErrorMsg;
                    return model;
                }
                model = SystemCommon.JsonHelper.DeserializeJson<ModelGameAccelerator>(resp.Body);
                if (model == null)
                {
                    model = new ModelGameAccelerator();
                    model.info = new ModelGameAcceleratorItemData();
                    model.ErrorMsg = "服务请求失败";
                }
                // An rtn of "14" marks a failed request even when the body parsed, so ErrorMsg is
                // set while the parsed info is kept.
                if (model.rtn == "14")
                {
                    model.ErrorMsg = "服务请求失败";
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged; the caller sees just the fixed ErrorMsg.
                LogHelper.Error(ex, "");
                model = new ModelGameAccelerator();
                model.info = new ModelGameAcceleratorItemData();
                model.ErrorMsg = "服务请求失败";
            }
            return model;
        }
    }
}
