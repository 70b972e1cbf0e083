/*
 * Fetches the server address table once and keeps it in a static field for later calls.
 * GetServerURL builds the request address from the self-config, sends a GET, and turns each
 * failure into a result whose ErrorMsg is set. Such a failed result is returned, but the next call
 * sends a fresh request, while a good result is reused.
 */
using Plugin_Set.Common;
using Plugin_Set.Model;
using System;
using System.Windows;
using SystemCommon;

namespace Plugin_Set.Service
{
    public class ServiceServerURL
    {
        static ModelServerURLCollections _serverURL;
        public static ModelServerURLCollections GetServerURL()
        {
            try
            {
                if ( _serverURL == null || !string.IsNullOrEmpty( _serverURL.ErrorMsg ) )
                {
                    string cmd = MainHelper.ModelSelfConfig.ServiceCmd;
                    string url = MainHelper.ModelSelfConfig.ServiceURL;

                    // A blank ServiceCmd leaves ServiceURL as the whole address; otherwise the
                    // command is appended directly, with no separator added.
                    if ( cmd.Trim() != "" )
                    { url += cmd; }

                    DefaultRequestClient defaultRequestClient = new DefaultRequestClient( url );

                    RequestDictionary dic = new RequestDictionary();
                    dic.Add( "tp", CommonBaseHelper.TpValue );
                    dic.Add( "cmd", "0" );
                    dic.Add( "name", CommonBaseHelper.TnValue );

                    MyResponse myResponse = defaultRequestClient.DoExecute( dic, SystemCommon.HttpRequest.RequestType.GET );
                    if ( !string.IsNullOrEmpty( myResponse.ErrorMsg ) )
                    {
                        _serverURL = new ModelServerURLCollections();
                        _serverURL.info = new ModelServerURL();
                        _serverURL.ErrorMsg = myResponse.ErrorMsg;
                        return _serverURL;
                    }
                    _serverURL = JsonHelper.DeserializeJson<ModelServerURLCollections>( myResponse.Body );
                    if ( _serverURL == null )
                    {
                        _serverURL = new ModelServerURLCollections();
                        _serverURL.info = new ModelServerURL();
                        _serverURL.ErrorMsg = "ServerError";
                    }
                    
                    // rtn "0" from the server is treated as failure even though the body parsed,
                    // so the next call fetches again.
                    if ( _serverURL.rtn == "0" )
                    {
                        _serverURL.ErrorMsg = "ServerError";
                    }
                }
            }
            catch ( Exception ex )
            {
                LogHelper.Error( ex, "" );
                // The result gets an empty info object, so callers can read info's properties
                // without it being null.
                _serverURL = new ModelServerURLCollections();
                _serverURL.info = new ModelServerURL();
                _serverURL.ErrorMsg = "ServerError"; ;
            }
            return _serverURL;
        }
    }
}
