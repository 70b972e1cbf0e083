/*
 * Holds the hardware shop plugin's shared static state: one main view, the plugin's own settings
 * and the server list, each created or loaded on first use and then reused. The settings come from
 * an XML file in the application's Cfg folder, with a fallback when loading yields null.
 * MainServerURL builds the service address from those settings. FileServerURL and GetRealFilePath
 * read the server list, which is fetched on demand. ShowNetWorkError shows or hides the error
 * panel on the shared view.
 */
using System.IO;
using Plugin_HardwareShop.Model;
using Plugin_HardwareShop.Service;
using SystemCommon;
using SystemCommon.SysModel;
using SystemCore;

namespace Plugin_HardwareShop.Common
{
    public class MainHelper
    {
        public static readonly string AppKey = @"HardwareShop";
        public static readonly string ConfigFileName = @"ConfigFileName.config";
        public static readonly string SelfConfigFileName = @"SelfConfig.config";

        /// <summary>
        /// 接口无数据: the rtn the server gives, with no info, when a product has no images or videos.
        /// </summary>
        public static readonly string HWS_API_DATA_NULL = "1";

        /// <summary>
        /// 提示框标题
        /// </summary>
        public static readonly string DialogTitle = "硬件商城";

        /// <summary>
        /// Backing fields for the lazy properties below; each stays null until its property is
        /// first read.
        /// </summary>
        private static ModelServerURLCollections _serverURL = null;
        private static UserControlMain _userControlMain;
        private static ModelSelfConfig _modelSelfConfig = null;

        /// <summary>
        /// Plain concatenation with no separator, so ServiceURL "X" with ServiceCmd "Y" gives "XY";
        /// an empty or null ServiceCmd returns ServiceURL alone.
        /// </summary>
        public static string MainServerURL
        {
            get
            {
                if (string.IsNullOrEmpty(ModelSelfConfig.ServiceCmd))
                {
                    return ModelSelfConfig.ServiceURL;
                }

                return ModelSelfConfig.ServiceURL + ModelSelfConfig.ServiceCmd;
            }
        }

        /// <summary>
        /// The default false hides the panel. Hidden, unlike Collapsed, keeps the panel's layout
        /// space. Focus is requested only when the panel is shown.
        /// </summary>
        public static void ShowNetWorkError(bool blShow = false)
        {
            if (blShow)
            {
                UserControlMain.gdNetWorkError.Visibility = System.Windows.Visibility.Visible;
                UserControlMain.gdNetWorkError.Focus();
            }
            else
            {
                UserControlMain.gdNetWorkError.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Each read goes through ServerURL, so it can trigger a fetch; an empty fileserver falls
        /// back to defaultserver.
        /// </summary>
        public static string FileServerURL
        {
            get
            {
                if (string.IsNullOrEmpty(ServerURL.info.fileserver))
                {
                    return ServerURL.info.defaultserver;
                }

                return ServerURL.info.fileserver;
            }
        }

        /// <summary>
        /// The path is prefixed with the file server. When fileserver is empty, the prefix is
        /// StringHelper.BackUpFileServerLink rather than defaultserver as in FileServerURL.
        /// </summary>
        public static string GetRealFilePath(string strURL)
        {
            if (string.IsNullOrEmpty(ServerURL.info.fileserver))
            {
                strURL = StringHelper.BackUpFileServerLink + strURL;
            }
            else
            {
                strURL = ServerURL.info.fileserver + strURL;
            }

            return strURL;
        }

        public static ModelServerURLCollections ServerURL
        {
            get
            {
                // The server list is fetched only on first access and cached for the process. A
                // null result or one carrying ErrorMsg is fetched again next time.
                if (_serverURL == null || !string.IsNullOrEmpty(_serverURL.ErrorMsg))
                {
                    _serverURL = ServiceServerURL.GetServerURL();
                }
                return _serverURL;
            }
        }

        /// <summary>
        /// Creates one view per process; PluginManager returns and changes this same instance.
        /// </summary>
        public static UserControlMain UserControlMain
        {
            get
            {
                if (_userControlMain == null)
                {
                    _userControlMain = new UserControlMain();
                }

                return _userControlMain;
            }
        }

        /// <summary>
        /// Loaded only once per process; later reads return the cached object even if the file
        /// changes.
        /// </summary>
        public static ModelSelfConfig ModelSelfConfig
        {
            get
            {
                if (_modelSelfConfig == null)
                {
                    _modelSelfConfig = new ModelSelfConfig();
                    // Resolves to AppDirectory/Cfg/HardwareShop/SelfConfig.config.
                    string configFilePath = Path.Combine(CommonBaseHelper.AppDirectory, @"Cfg", MainHelper.AppKey, MainHelper.SelfConfigFileName);
                    _modelSelfConfig = XMLHelper<ModelSelfConfig>.LoadFromFile(configFilePath);
                    // When loading yields null, ModelSelfConfigHelper.SPConfig is used instead.
                    if (_modelSelfConfig == null)
                    {
                        _modelSelfConfig = ModelSelfConfigHelper.SPConfig;
                    }
                }

                return _modelSelfConfig;
            }
        }
    }
}
