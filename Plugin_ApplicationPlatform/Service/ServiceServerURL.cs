/*
 * Looks up the server address collection from the configured service endpoint and keeps it in a
 * static field for later calls. GetServerURL requests again only while no model is stored or the
 * stored one carries an ErrorMsg. So a failed or E0000098 reply is retried on the next call, while
 * a good one is reused.
 */
namespace Plugin_ApplicationPlatform.Service
{
    using System;
    using System.Runtime.CompilerServices;
    using Plugin_ApplicationPlatform.Model;
    using SystemCommon;
    using Plugin_ApplicationPlatform.Common;

    public class ServiceServerURL
    {
        private static ModelServerURLCollections _serverURL;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ModelServerURLCollections GetServerURL()
        {
            try
             {
                // Unlike the category cache, a null ErrorMsg counts as success here, because
                // IsNullOrEmpty treats null and empty alike.
                if (_serverURL == null || !string.IsNullOrEmpty(_serverURL.ErrorMsg))
                {
                    var cmd = MainHelper.ModelSelfConfig.ServiceCmd;
                    var url = MainHelper.ModelSelfConfig.ServiceURL;
                    // The target is ServiceURL followed by ServiceCmd when ServiceCmd holds
                    // anything besides whitespace. The command is appended untrimmed, and a blank
                    // one leaves ServiceURL alone. A null ServiceCmd throws here and ends in the
                    // catch below.
                    if (cmd.Trim()!="")
                    {
                        url += cmd;
                    }

                    var client = new SystemCommon.DefaultRequestClient(url);
                    var dic = new SystemCommon.RequestDictionary();
                    dic.Add("tp", CommonBaseHelper.TpValue);
                    dic.Add("cmd", "E0000098");
                    dic.Add("tn",CommonBaseHelper.TnValue);
                    var result = client.DoExecute(dic);

                    if(!string.IsNullOrEmpty(result.ErrorMsg))
                    {
                        _serverURL = new ModelServerURLCollections()
                        {
                            info=new ModelServerURL(),
                            ErrorMsg = result.ErrorMsg
                        };
                        return _serverURL;
                    }

                    _serverURL = SystemCommon.JsonHelper.DeserializeJson<ModelServerURLCollections>(result.Body);
                    if(_serverURL==null)
                    {
                        _serverURL = new ModelServerURLCollections()
                        {
                            info = new ModelServerURL(),
                            ErrorMsg = "E0000099:解析错误"
                        };
                    }

                    // The parsed model is kept but gets the E0000099 text, which makes the check
                    // above request again on the next call.
                    if (_serverURL.rtn == "E0000098")
                    {
                        _serverURL.ErrorMsg = "E0000099:解析错误";
                    }
                }

            }
            catch (Exception ex)
            {
                // The exception is stored in the field as an E0000099 model, so the next call
                // tries again.
                LogHelper.Error(ex,"");
                _serverURL = new ModelServerURLCollections()
                {
                    info = new ModelServerURL(),
                    ErrorMsg = "E0000099:解析错误"
                };
            }


            return _serverURL;
        }
    }
}
