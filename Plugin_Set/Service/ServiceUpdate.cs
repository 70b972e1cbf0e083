/*
 * Asks the main server whether a platform update exists and returns the parsed reply. Errors
 * raised inside the request are reported through ErrorMsg instead of being thrown.
 */
using Plugin_Set.Common;
using Plugin_Set.Model;
using System;
using SystemCommon;

namespace Plugin_Set.Service
{
    public class ServiceUpdate
    {
        public static ModelPlatformUpdate CheckPlatformUpdate()
        {
            ModelPlatformUpdate entity = new ModelPlatformUpdate();
            try
            {
                DefaultRequestClient defaultRequestClient = new DefaultRequestClient( MainHelper.MainServerURL );

                RequestDictionary dic = new RequestDictionary();
                dic.Add( "tp", CommonBaseHelper.TpValue );
                dic.Add( "cmd", "update" );
                dic.Add( "gameid", "1" );
                dic.Add( "name", CommonBaseHelper.TnValue );

                MyResponse myResponse = defaultRequestClient.DoExecute( dic, SystemCommon.HttpRequest.RequestType.GET );
                if ( !string.IsNullOrEmpty( myResponse.ErrorMsg ) )
                {
                    // A transport error returns the freshly constructed entity, so info is
                    // whatever ModelPlatformUpdate's constructor leaves; the other failure paths
                    // set an empty info.
                    entity.ErrorMsg = myResponse.ErrorMsg;
                    return entity;
                }
                entity = JsonHelper.DeserializeJson<ModelPlatformUpdate>( myResponse.Body );
                if ( entity == null )
                {
                    entity = new ModelPlatformUpdate();
                    entity.info = new ModelPlatformUpdateData();
                    entity.ErrorMsg = "ServerError";
                }
                // A parsed reply with rtn "0" keeps its data but is marked ServerError, so callers
                // check ErrorMsg rather than rtn alone.
                if ( entity.rtn == "0" )
                {
                    entity.ErrorMsg = "ServerError";
                }
            }
            catch ( Exception ex )
            {
                // Any exception from the request or the parsing is logged and reported as
                // ServerError.
                LogHelper.Error( ex, "" );
                entity = new ModelPlatformUpdate();
                entity.info = new ModelPlatformUpdateData();
                entity.ErrorMsg = "ServerError";
            }

            return entity;
        }
    }
}
