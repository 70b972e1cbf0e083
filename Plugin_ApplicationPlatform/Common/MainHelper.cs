/*
 * Acts as the plugin's static hub: it lazily builds and caches the main control, its application
 * list, the self configuration and the server address collection, and page navigation swaps the
 * children of the main control's dpMain panel. Server addresses come from ServiceServerURL and are
 * requested again while they are missing or carry an error. The self configuration is read once
 * from an XML file, with a built-in fallback. GoToAppPage chooses between launching an Android
 * package, hosting a plugin page that can call ReturnAppPlatform to come back, or applying a theme
 * file.
 */
using System.IO;
using SystemCommon;
using Plugin_ApplicationPlatform.Model;
using SystemCommon.SysControl;
using SystemCommon.HttpRequest;
using Plugin_ApplicationPlatform.Service;
using IPlugin;
using SystemData;
using SystemData.Model;
using Plugin_ApplicationPlatform.Common;
using SystemCore;
using System.Reflection;
using SystemCommon.SysModel;

namespace Plugin_ApplicationPlatform.Common
{
    public class MainHelper
    {
        /// <summary>
        /// Used as the folder name under Data\Plugins when the self configuration path is built.
        /// </summary>
        public static readonly string AppKey = "appPlatform";
        public static readonly string ConfigFileName = "Config.xml";
        public static readonly string SelfConfigFileName = "SelfConfig.xml";
        public static readonly string DetailImageCache_Path = @"\Data\AppPlatformImageCache";
        /// <summary>
        /// Lazily filled backing fields for the properties below; once set, they live for the rest
        /// of the process.
        /// </summary>
        private static UserControlMain _userControlMain;
        private static UserControlApplicationList _userControlApplicationList;
        private static Plugin_ApplicationPlatform.Model.ModelServerURLCollections _serverURL = null;
        private static ModelSelfConfig _modelSelfConfig = null;

        /// <summary>
        /// 主服务器URL
        /// </summary>
        public static string MainServerURL
        {
            get
            {
                // A null or empty ServiceCmd returns ServiceURL unchanged; otherwise the two are
                // joined with no separator, so ServiceURL "a/" and ServiceCmd "b" give "a/b".
                if (string.IsNullOrEmpty(ModelSelfConfig.ServiceCmd)==true)
                    return ModelSelfConfig.ServiceURL;
                else
                    return ModelSelfConfig.ServiceURL+ModelSelfConfig.ServiceCmd;
            }
        }
        /// <summary>
        /// 显示网络错误信息
        /// </summary>
        public static void ShowNetWorkError(bool blShow = false)
        {
            // The parameter defaults to false, so a bare call hides the error panel. Hidden,
            // unlike Collapsed, keeps its layout space.
            if (blShow)
            {
                MainHelper.UserControlMain.gdNetWorkError.Visibility = System.Windows.Visibility.Visible;
                MainHelper.UserControlMain.gdNetWorkError.Focus();
            }
            else
                MainHelper.UserControlMain.gdNetWorkError.Visibility = System.Windows.Visibility.Hidden;
        }



        /// <summary>
        /// 返回应用平台
        /// </summary>
        public static void ReturnAppPlatform()
        {
            // Clearing first makes the list the only child of dpMain, whatever plugin page was
            // shown before.
            UserControlMain.dpMain.Children.Clear();
            UserControlMain.dpMain.Children.Add(UserControlApplicationList);
            UserControlApplicationList.BackToCurrentList();
        }

        /// <summary>
        /// Passed as the return callback to hosted plugins, so a plugin page calls this to put the
        /// application list back.
        /// </summary>
        public static void GoToAppPage(AppInfo model = null)
        {
            if (model != null)
            {
                // A non-empty Apk is checked first, so it wins even when FileName is also set.
                if (!string.IsNullOrEmpty(model.Apk))//应用市场的应用
                {
                    // The cursor moves to the screen corner before the Android app starts; the
                    // start-up image path is made absolute with GetRealFilePath.
                    SystemInput.MouseAPI.SetCursorPos(0, 0);
                    AndroidCommon.DuOS.DuOSApi.StartApp(model.PackageName, model.LaunchableActivity, MainHelper.GetRealFilePath(model.StartUpImage));
                }
                else
                {
                    if (string.IsNullOrEmpty(model.FileName))
                    {
                        // The plugin key is built by prefixing the AppKey, so AppKey "Foo" looks
                        // up "Plugin_Foo".
                        ModelPluginModule module = SystemCoreHelper.GetPluginModuleByPluginKey(Assembly.GetExecutingAssembly(), "Plugin_"+ model.AppKey,true);
                        System.Windows.Controls.UserControl page = module.CurrentPluginManager.GetPluginMainPage(null, true);
                        UserControlMain.dpMain.Children.Clear();
                        UserControlMain.dpMain.Children.Add(page);
                        // Runs after the page is in dpMain and hands over ReturnAppPlatform as the
                        // way back.
                        module.CurrentPluginManager.PluginComeIn(ReturnAppPlatform);
                    }
                    else
                    {
                        // Resolves to <AppDirectory>/Data/Plugins/<AppKey>/<AppKey>.xml, then
                        // reloads the current list.
                        SystemData.Model.Global.SetTheme(Path.Combine(CommonBaseHelper.AppDirectory, "Data/Plugins/"+model.AppKey, model.AppKey + ".xml"));
                        UserControlApplicationList.BackToCurrentList();
                    }
                }
            }
            else
            {
                DialogHelper.Alert("参数错误");
            }
        }

        #region 变量
        /// <summary>
        /// 本控件
        /// </summary>
        public static UserControlMain UserControlMain
        {
            get
            {
                // Creating the main control also points the list field at its embedded
                // ucApplicationList, replacing any list created earlier through
                // UserControlApplicationList.
                if (_userControlMain == null)
                {
                     _userControlMain = new UserControlMain();
                     _userControlApplicationList = _userControlMain.ucApplicationList;
                }
                return _userControlMain;
            }
        }

        /// <summary>
        /// 本控件
        /// </summary>
        public static UserControlApplicationList UserControlApplicationList
        {
            get
            {
                // Only when the main control has not been created yet does this build a separate
                // list instance.
                if (_userControlApplicationList == null)
                {
                    _userControlApplicationList = new UserControlApplicationList();
                }
                return _userControlApplicationList;
            }
        }

        /// <summary>
        /// 默认服务器
        /// </summary>
        public static string DefaultServerURL
        {
            get { return ServerURL.info.defaultserver; }
        }

        /// <summary>
        /// 获取文件读取服务器
        /// </summary>
        public static string FileServerURL
        {
            get
            {
                // Falls back to the default server when no file server is configured.
                if (string.IsNullOrEmpty(ServerURL.info.fileserver))
                    return ServerURL.info.defaultserver;
                return ServerURL.info.fileserver;
            }
        }


        /// <summary>
        /// 获取真实的文件路径
        /// </summary>
        /// <param name="strURL"></param>
        /// <returns></returns>
        public static string GetRealFilePath(string strURL)
        {
            // Unlike FileServerURL, an empty file server falls back to
            // StringHelper.BackUpFileServerLink, not the default server. Joining is plain
            // concatenation, so file server "F" and "/a.png" give "F/a.png".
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


        /// <summary>
        /// 服务器地址
        /// </summary>
        public static ModelServerURLCollections ServerURL
        {
            get
            {
                // A null or failed result is not kept, so the next access requests it again.
                if (_serverURL == null || _serverURL.ErrorMsg != "")
                {
                    // A null ErrorMsg also differs from "", so that result is fetched again too.
                    _serverURL = ServiceServerURL.GetServerURL();
                }
                return _serverURL;
            }
        }

        /// <summary>
        /// 自身配置信息
        /// </summary>
        public static ModelSelfConfig ModelSelfConfig
        {
            get
            {
                // Loaded only once; later edits to the file are not picked up until the process
                // restarts.
                if (_modelSelfConfig == null)
                {
                    _modelSelfConfig = new ModelSelfConfig();
                    string strConfigFile = Path.Combine(CommonBaseHelper.AppDirectory, @"Data\Plugins", AppKey, MainHelper.SelfConfigFileName);
                    _modelSelfConfig = XMLHelper<ModelSelfConfig>.LoadFromFile(strConfigFile);
                    if(_modelSelfConfig==null)
                    {
                        // Used when the XML file cannot be loaded into a ModelSelfConfig.
                        _modelSelfConfig = ModelSelfConfigHelper.PLConfig;
                    }
                }
                return _modelSelfConfig;
            }
        }
        #endregion
    }
}
