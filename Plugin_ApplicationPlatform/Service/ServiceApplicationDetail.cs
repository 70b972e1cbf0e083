/*
 * Requests the message for one application by id with cmd GetApplyMsg and returns it as a
 * ModelApplicationDetail. A client error passes the client's message through, and a null parse or
 * any exception yields an empty info with the E0000099 text. An rtn of E0000098 keeps the parsed
 * model but sets that same text. Nothing is cached, so each call makes a new request.
 */
namespace Plugin_ApplicationPlatform.Service
{
    using Plugin_ApplicationPlatform.Model;
    using Plugin_ApplicationPlatform.Common;
    using SystemCommon;
    using System.Runtime.CompilerServices;
    using System;

    public class ServiceApplicationDetail
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ModelApplicationDetail GetModelApplicationDetail(string id)
        {
            var model = new ModelApplicationDetail();
            try
            {
                var client = new DefaultRequestClient(MainHelper.MainServerURL);
                var dic = new RequestDictionary();
                dic.Add("tp", CommonBaseHelper.TpValue);
                dic.Add("cmd", "GetApplyMsg");
                // id is added as given; its value is not checked here.
                dic.Add("id", id);
                dic.Add("tn", CommonBaseHelper.TnValue);
                var result = client.DoExecute(dic);

                if (!string.IsNullOrEmpty(result.ErrorMsg))
                {
                    model = new ModelApplicationDetail()
                    {
                        info=new ModelApplicationDetailData(),
                        ErrorMsg = result.ErrorMsg
                    };
                    return model;
                }

                model = SystemCommon.JsonHelper.DeserializeJson<ModelApplicationDetail>(result.Body);
                if(model==null)
                {
                    model = new ModelApplicationDetail()
                    {
                        info = new ModelApplicationDetailData(),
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
                // The exception is logged before it becomes the error model, so the failure stays
                // in the log while callers see only ErrorMsg.
                LogHelper.Error(ex,"");
                model = new ModelApplicationDetail()
                {
                    info = new ModelApplicationDetailData(),
                    ErrorMsg = "E0000099:解析错误"
                };
            }

            return model;
        }
    }
}
