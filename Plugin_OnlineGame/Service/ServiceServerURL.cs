/*
 * Fetches the server URL collection from the configured web service and caches it in a static
 * field. Later calls reuse the cache, and a new request is sent only when nothing is cached or the
 * cached value carries an error message. The request goes to ServiceURL with ServiceCmd appended
 * and carries the Method, Act and Key fields. A transport error, an unparsable body or an
 * exception still returns a non-null collection with ErrorMsg set, so callers check ErrorMsg
 * rather than null.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using OnlinePlatform.Models;
using OnlinePlatform.Utils;
using Plugin_OnlineGame.Common;
using Plugin_OnlineGame.Model;
using SystemCommon;
using SystemCommon.SysControl;
using SystemCore;
using SystemInput;
using SystemUtility;

namespace Plugin_OnlineGame.Service
{
    public class ServiceServerURL
    {
        /// <summary>
        /// Shared by every caller; a value with ErrorMsg set counts as a miss on the next call, so
        /// failures are retried.
        /// </summary>
        private static ModelServerURLCollections _serverURL;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ModelServerURLCollections GetServerURL()
        {
            try
            {
                if (_serverURL == null || !string.IsNullOrEmpty(_serverURL.ErrorMsg))
                {
                    string serviceCmd = MainHelper.ModelSelfConfig.ServiceCmd;
                    string serviceURL = MainHelper.ModelSelfConfig.ServiceURL;
                    // The command is concatenated directly onto the URL with no separator, and
                    // only when it is not blank.
                    if (serviceCmd.Trim() != "")
                    {
                        serviceURL += serviceCmd;
                    }

                    var requestClient = new DefaultRequestClient(serviceURL);
                    var requestDict = new RequestDictionary();
                    requestDict.Add("Method", CommonBaseHelper.TpValue);
                    requestDict.Add("Act", "GetServerUrl");
                    requestDict.Add("Key", CommonBaseHelper.TnValue);
                    var response = requestClient.DoExecute(requestDict, SystemCommon.HttpRequest.RequestType.Stable);
                    if (!string.IsNullOrEmpty(response.ErrorMsg))
                    {
                        _serverURL = new ModelServerURLCollections();
                        _serverURL.info = new ModelServerURL();
                        // The transport's own error text is kept here, unlike the parse and
                        // exception paths, which use the fixed code.
                        _serverURL.ErrorMsg = response.ErrorMsg;
                        return _serverURL;
                    }

                    _serverURL = JsonHelper.DeserializeJson<ModelServerURLCollections>(response.Body);
                    if (_serverURL == null)
                    {
                        _serverURL = new ModelServerURLCollections();
                        _serverURL.info = new ModelServerURL();
                        _serverURL.ErrorMsg = "DL39";
                    }
                    // A reply whose rtn echoes the action name is treated as a failure, but the
                    // parsed object is kept.
                    if (_serverURL.rtn == "GetServerUrl")
                    {
                        _serverURL.ErrorMsg = "DL39";
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
                // An exception yields the same error shape as a body that could not be parsed.
                _serverURL = new ModelServerURLCollections();
                _serverURL.info = new ModelServerURL();
                _serverURL.ErrorMsg = "DL39";
            }
            return _serverURL;
        }
    }
}
