/*
 * Fetches one accelerator record by id from the game list server and always hands back a model,
 * never null. A transport error message, a body that deserializes to null, a rtn of "0", or any
 * exception each produce a model with ErrorMsg set. Callers therefore need to check ErrorMsg
 * rather than catch exceptions. On the early-return, null and exception paths, info is a new empty
 * data object rather than null.
 */
using SystemCommon;
using SystemCommon.HttpRequest;

namespace Plugin_OnlineGame.Service
{
    /// <summary>
    /// 单个加速器明细
    /// </summary>
    public class ServiceOnlineGameAccelerator
    {
        /// <summary>
        /// 单个加速器明细
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static Model.ModelOnlineGameAccelerator GetModelOnlineGameAccelerator(int id)
        {
            Model.ModelOnlineGameAccelerator model = null;

            try
            {
                DefaultRequestClient request = new DefaultRequestClient(Plugin_OnlineGame.Common.MainHelper.GameListServer);
                RequestDictionary e = new RequestDictionary();
                e.Add("tp", CommonBaseHelper.TpValue);
                e.Add("m", "Online");
                // This request sends a=Get alongside m=Online, which the detail query in the same
                // plugin leaves out.
                e.Add("a", "Get");
                e.Add("id", id);
                e.Add("tn", CommonBaseHelper.TnValue);

                MyResponse result = request.DoExecute(e);

                // A non-empty transport error returns at once without touching the body, so no
                // deserialization is attempted.
                if (!string.IsNullOrEmpty(result.ErrorMsg))
                {
                    model = new Model.ModelOnlineGameAccelerator();
                    model.info = new Model.ModelOnlineGameAcceleratorData();
                    model.ErrorMsg = result.ErrorMsg;
                    return model;
                }

                model = JsonHelper.DeserializeJson<Model.ModelOnlineGameAccelerator>(result.Body);

                if (model == null)
                {
                    model = new Model.ModelOnlineGameAccelerator();
                    model.info = new Model.ModelOnlineGameAcceleratorData();
                    model.ErrorMsg = "网络请求失败";
                }
                // A rtn of "0" flags the error but keeps the deserialized fields, so info may
                // still hold whatever the server sent.
                if (model.rtn == "0")
                {
                    model.ErrorMsg = "网络请求失败";
                }
            }
            catch (System.Exception ex)
            {
                LogHelper.Error(ex, "");//该方法用于 写log

                model = new Model.ModelOnlineGameAccelerator();
                model.info = new Model.ModelOnlineGameAcceleratorData();
                model.ErrorMsg = "网络请求失败";
            }

            return model;

        }
    }
}
