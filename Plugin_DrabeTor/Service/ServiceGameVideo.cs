/*
 * Fetches the video list for one id by posting a game request with c set to getVideo, then
 * deserializes the JSON body into ModelGameVideo. Each failure path yields a new model whose info
 * is empty, so info.p stays null, with ErrorMsg set. A parsed reply whose rtn equals RtnFail keeps
 * its parsed data but gains ErrorMsg. No result is cached.
 */
using Plugin_DrabeTor.Common;
using Plugin_DrabeTor.Model;
using SystemCommon;
using SystemCommon.HttpRequest;
using System;

namespace Plugin_DrabeTor.Service
{
    public class ServiceGameVideo
    {
        /// <summary>
        /// The rtn code the server sends when the video request fails.
        /// </summary>
        public const string RtnFail = "14";

        /// <summary>
        /// The int id is posted as flid, the same field name the category request fills with a
        /// string.
        /// </summary>
        public static ModelGameVideo GetModelGameVideo(int id)
        {
            ModelGameVideo model = new ModelGameVideo();
            try
            {
                SystemCommon.DefaultRequestClient client = new SystemCommon.DefaultRequestClient(MainHelper.MainServerURL);
                SystemCommon.RequestDictionary dic = new SystemCommon.RequestDictionary();
                dic.Add("tp", SystemCommon.CommonBaseHelper.TpValue);
                dic.Add("n", "game");
                dic.Add("flid", id);
                dic.Add("c", "getVideo");
                dic.Add("tn", SystemCommon.CommonBaseHelper.TnValue);
                SystemCommon.MyResponse resp = client.DoExecute(dic, RequestType.Post);
                // A non-empty client ErrorMsg is passed through unchanged and parsing is skipped.
                if (!string.IsNullOrEmpty(resp.ErrorMsg))
                {
                    model = new ModelGameVideo();
                    model.info = new ModelGameVideoData();
                    model.ErrorMsg = resp.ErrorMsg;
                    return model;
                }
                model = SystemCommon.JsonHelper.DeserializeJson<ModelGameVideo>(resp.Body);
                if (model == null)
                {
                    model = new ModelGameVideo();
                    model.info = new ModelGameVideoData();
                    model.ErrorMsg = "服务请求失败";
                }
                // Compares against the constant where the other services use the literal; both are
                // "14".
                if (model.rtn == RtnFail)
                {
                    model.ErrorMsg = "服务请求失败";
                }
            }
            catch (Exception ex)
            {
                // Logged with an empty message; the returned model carries only the fixed failure
                // text.
                LogHelper.Error(ex, "");
                model = new ModelGameVideo();
                model.info = new ModelGameVideoData();
                model.ErrorMsg = "服务请求失败";
            }
            return model;
        }
    }
}
