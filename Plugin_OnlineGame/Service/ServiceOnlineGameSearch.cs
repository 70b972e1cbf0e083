/*
 * Queries the game list server for games in one column (cpzl), optionally filtered by category,
 * and always returns a model, never null. A transport error, an empty deserialization, a rtn of
 * "0" or any exception all end in a model with ErrorMsg set. This follows the same pattern as the
 * detail and accelerator lookups.
 */
using SystemCommon;
using SystemCommon.HttpRequest;

namespace Plugin_OnlineGame.Service
{
    public class ServiceOnlineGameSearch
    {
        /// <summary>
        ///  查询游戏
        /// </summary>
        /// <param name="boot">专栏</param>
        /// <param name="type">类型 -1为全部</param>
        /// <param name="PageSize">条数</param>
        /// <returns></returns>
        public static Model.ModelOnlineGame GetModelOnlineGame(string boot = "5", int type = -1, int PageSize = 10)
        {
            Model.ModelOnlineGame model = new Model.ModelOnlineGame();

            try
            {
                DefaultRequestClient request = new DefaultRequestClient(Plugin_OnlineGame.Common.MainHelper.GameListServer);
                RequestDictionary e = new RequestDictionary();
                e.Add("tp", CommonBaseHelper.TpValue);
                e.Add("m", "SelectPCbyCPZL");
                // PageSize is passed through unchecked, so zero or negative values reach the
                // server unchanged.
                e.Add("PageSize", PageSize);
                e.Add("cpzl", boot);
                // Only positive types add the cpcc parameter, so both the default -1 and 0 send no
                // cpcc at all.
                if (type > 0)
                {
                    e.Add("cpcc", type);
                }
                e.Add("tn", CommonBaseHelper.TnValue);


                MyResponse result = request.DoExecute(e);

                if (!string.IsNullOrEmpty(result.ErrorMsg))
                {
                    model = new Model.ModelOnlineGame();
                    model.info = new Model.ModelOnlineGameItemData();
                    model.ErrorMsg = result.ErrorMsg;
                    return model;
                }

                model = JsonHelper.DeserializeJson<Model.ModelOnlineGame>(result.Body);

                if (model == null)
                {
                    model = new Model.ModelOnlineGame();
                    model.info = new Model.ModelOnlineGameItemData();
                    model.ErrorMsg = "网络请求失败";
                }
                if (model.rtn == "0")
                {
                    model.ErrorMsg = "网络请求失败";
                }
            }
            catch (System.Exception ex)
            {
                // The exception is logged with an empty message and then swallowed, so callers see
                // only the generic error text in ErrorMsg.
                LogHelper.Error(ex, "");//该方法用于 写log

                model = new Model.ModelOnlineGame();
                model.info = new Model.ModelOnlineGameItemData();
                model.ErrorMsg = "网络请求失败";
            }

            return model;
        }
    }
}
