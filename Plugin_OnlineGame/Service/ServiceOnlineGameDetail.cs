/*
 * Requests one game's detail by id from the game list server and turns every failure into a
 * returned model with ErrorMsg set, instead of null or a thrown exception. The flow matches the
 * accelerator lookup. A transport error returns early, and a null deserialization is replaced by
 * an empty model. A rtn of "0" flags an error on the parsed data, and any exception is logged and
 * replaced by an empty model.
 */
using SystemCommon;
using SystemCommon.HttpRequest;

namespace Plugin_OnlineGame.Service
{
    public class ServiceOnlineGameDetail
    {
        /// <summary>
        ///  获取游戏详情
        /// </summary>
        public static Model.ModelOnlineGameDetail GetOnlineGameDetail(int id)
        {
            Model.ModelOnlineGameDetail model = null;
            try
            {

                DefaultRequestClient request = new DefaultRequestClient(Plugin_OnlineGame.Common.MainHelper.GameListServer);
                RequestDictionary e = new RequestDictionary();
                e.Add("tp", CommonBaseHelper.TpValue);
                e.Add("m", "Online");
                // Only m=Online and id identify this request; no a parameter is sent.
                e.Add("id", id);
                e.Add("tn", CommonBaseHelper.TnValue);

                MyResponse result = request.DoExecute(e);

                if (!string.IsNullOrEmpty(result.ErrorMsg))
                {
                    model = new Model.ModelOnlineGameDetail();
                    model.info = new Model.ModelOnlineGameDetailData();
                    model.ErrorMsg = result.ErrorMsg;
                    return model;
                }

                model = JsonHelper.DeserializeJson<Model.ModelOnlineGameDetail>(result.Body);

                if (model == null)
                {
                    model = new Model.ModelOnlineGameDetail();
                    model.info = new Model.ModelOnlineGameDetailData();
                    model.ErrorMsg = "网络请求失败";
                }
                // This point is reached only after the null check, so model is never null here.
                if (model.rtn == "0")
                {
                    model.ErrorMsg = "网络请求失败";
                }

            }
            catch (System.Exception ex)
            {
                LogHelper.Error(ex, "");//该方法用于 写log

                model = new Model.ModelOnlineGameDetail();
                model.info = new Model.ModelOnlineGameDetailData();
                model.ErrorMsg = "网络请求失败";
            }
            return model;

        }
    }
}
