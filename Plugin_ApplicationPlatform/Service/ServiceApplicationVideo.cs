/*
 * Sends a GetApplyMsg request for one id with an added ty key and parses the reply into a
 * ModelApplicationVideo. Only that key and the reply type set it apart from the detail lookup.
 * Errors follow the same pattern: the client's ErrorMsg is passed through unparsed, and a null
 * parse or an exception gives an empty info with the E0000099 text. An rtn of E0000098 marks the
 * parsed model with that text, and no result is cached.
 */
namespace Plugin_ApplicationPlatform.Service
{
    using Plugin_ApplicationPlatform.Model;
    using Plugin_ApplicationPlatform.Common;
    using SystemCommon;
    using System.Runtime.CompilerServices;
    using System;

    public class ServiceApplicationVideo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ModelApplicationVideo GetModelApplicationVideo(string id)
        {
            var model = new ModelApplicationVideo();
            try
            {
                var client = new DefaultRequestClient(MainHelper.MainServerURL);
                var dic = new RequestDictionary();
                dic.Add("tp", CommonBaseHelper.TpValue);
                dic.Add("cmd", "GetApplyMsg");
                // The ty key is what sets this request apart from the detail request, which uses
                // the same cmd.
                dic.Add("ty", "E0000098");
                dic.Add("id", id);
                dic.Add("tn", CommonBaseHelper.TnValue);
                var result = client.DoExecute(dic);

                if (!string.IsNullOrEmpty(result.ErrorMsg))
                {
                    model = new ModelApplicationVideo()
                    {
                        info=new ModelApplicationVideoData(),
                        ErrorMsg = result.ErrorMsg
                    };
                    return model;
                }

                // The body is parsed only when the client reported no ErrorMsg.
                model = SystemCommon.JsonHelper.DeserializeJson<ModelApplicationVideo>(result.Body);
                if(model==null)
                {
                    model = new ModelApplicationVideo()
                    {
                        info = new ModelApplicationVideoData(),
                        ErrorMsg = "E0000099:解析错误"
                    };
                }

                if (model.rtn == "E0000098")
                {
                    model.ErrorMsg = "E0000099:解析错误";
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex,"");
                model = new ModelApplicationVideo()
                {
                    info = new ModelApplicationVideoData(),
                    ErrorMsg = "E0000099:解析错误"
                };
            }

            return model;
        }
    }
}
