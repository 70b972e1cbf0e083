/*
 * Holds the settings plugin's shared state in static fields: UI controls created on first use, a
 * config loaded from a file under the app directory, and the server URL collection. The address
 * members build on these two. ServerURL asks ServiceServerURL.GetServerURL again while the cached
 * value is missing or carries an ErrorMsg. GetRealFilePath, GetFileAddress and UserServer read
 * ServerURL.info and fall back to a backup link or address when a field is empty or null.
 * MainServerURL joins two values from the config.
 */
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using Plugin_Set.Model;
using Plugin_Set.Service;
using SystemCommon;
using SystemCommon.SysModel;
using SystemCore;

// ReSharper disable once CheckNamespace
namespace Plugin_Set.Common
{
    public class MainHelper
    {
        public static readonly string SelfConfigFileName = "plconfig.cdg";
        public static readonly string ConfigFileFolder = "platform";
        private static readonly string _backUpUserServer = "http://127.0.0.1:9006/?command=";
        private static UserControlMain _userControlMain;
        private static UserControlSetting _userControlSetting;
        /// <summary>
        /// Stays cached only once a lookup arrives without ErrorMsg; until then each ServerURL read
        /// makes another request.
        /// </summary>
        private static ModelServerURLCollections _serverURL;
        private static ModelSelfConfig _modelSelfConfig;
        private static bool _isLoadDownloadAccFirst = false;

        public static UserControlMain UserControlMain
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_userControlMain == null)
                {
                    _userControlMain = new UserControlMain();
                }
                // This runs on every read, not only the first, so each caller that fetches the
                // control also refreshes the task count on its settings part.
                _userControlMain.ucSetting.UpdateTaskCount();
                return _userControlMain;
            }
        }

        ///<summary>系统设置界面</summary>
        public static UserControlSetting UserControlSetting
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_userControlSetting == null)
                {
                    _userControlSetting = new UserControlSetting();
                }
                return _userControlSetting;
            }
        }

        ///<summary>服务地址集合</summary>
        public static ModelServerURLCollections ServerURL
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A cached result with an ErrorMsg counts as no result, so every read after a
                // failed lookup requests again; a result without error is kept for the life of the
                // process.
                if (_serverURL == null || !string.IsNullOrEmpty(_serverURL.ErrorMsg))
                {
                    _serverURL = ServiceServerURL.GetServerURL();
                }
                return _serverURL;
            }
        }
        /// <summary>
        /// 获取文件绝对存放地址
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetRealFilePath(string strURL)
        {
            // An empty or null fileserver picks the backup link. Either prefix is joined by plain
            // concatenation with no separator added: a fileserver value ending in a slash plus
            // "a.png" gives that value followed directly by "a.png".
            if (string.IsNullOrEmpty(ServerURL.info.fileserver))
            {
                //使用备用
                strURL = StringHelper.BackUpFileServerLink + strURL;
            }
            else
            {
                //绝对路径，直接拼接URL地址
                strURL = ServerURL.info.fileserver + strURL;
            }
            return strURL;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetFileAddress(string strURL)
        {
            // Anything StringHelper.IsStringUrl accepts is returned unchanged; anything else is
            // treated as relative and gets a server prefix.
            if (StringHelper.IsStringUrl(strURL))
            {
                return strURL;
            }
            else
            {
                return GetRealFilePath(strURL);
            }
        }

        [Description("用户数据服务地址")]
        public static string UserServer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Only null falls back to the backup address; an empty userserver string is
                // returned as is, unlike the empty check on fileserver.
                if (ServerURL.info.userserver != null)
                {
                    return ServerURL.info.userserver;
                }
                else
                {
                    return _backUpUserServer;
                }
            }
        }
        [Description("用户数据服务cmd地址")]
        public static string UserServerCmd
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // "cmd=" is appended directly, so any separator before it must already end
                // UserServer.
                string strURL = string.Format("{0}{1}", UserServer, "cmd=");
                return strURL;
            }
        }

        public static string MainServerURL
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // An empty or null ServiceCmd gives the bare ServiceURL; otherwise the two are
                // joined with no separator.
                if (string.IsNullOrEmpty(ModelSelfConfig.ServiceCmd))
                {
                    return ModelSelfConfig.ServiceURL;
                }
                else
                {
                    return ModelSelfConfig.ServiceURL + ModelSelfConfig.ServiceCmd;
                }
            }
        }

        public static ModelSelfConfig ModelSelfConfig
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Loaded once from platform/plconfig.cdg under the app directory; if that load
                // returns null the built-in PLConfig is used, and either result is kept for later
                // reads.
                if (_modelSelfConfig == null)
                {
                    string _SelfFilePath = Path.Combine(CommonBaseHelper.AppDirectory, ConfigFileFolder, SelfConfigFileName);
                    _modelSelfConfig = XMLHelper<ModelSelfConfig>.LoadFromFile(_SelfFilePath);
                    if (_modelSelfConfig == null)
                    {
                        _modelSelfConfig = SystemCommon.SysModel.ModelSelfConfigHelper.PLConfig;
                    }
                }
                return _modelSelfConfig;
            }
        }

        public static bool IsLoadDownloadAccFirst
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _isLoadDownloadAccFirst;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The field is written only when the value changes, and no change notification is
                // raised either way.
                if (_isLoadDownloadAccFirst != value)
                {
                    _isLoadDownloadAccFirst = value;
                }
            }
        }
    }
}
