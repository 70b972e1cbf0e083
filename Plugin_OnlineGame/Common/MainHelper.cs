/*
 * Gives the online-game plugin one shared place for its lazily built objects: the network client,
 * the main and game-list controls, the plugin's own XML settings and the server address set. Each
 * is created on the first read of its static property and kept afterwards. The server address set
 * is fetched through ServiceServerURL and feeds both the network client and file paths, so reading
 * OnlinePlatform or calling GetRealFilePath can trigger that fetch. Screens register the three
 * disconnect delegates, and the client started by SwitchOnOnlinePlatform calls Disconnect or
 * KickUser, which set NeedReconnect and pass the event on to those delegates. UserControlMain
 * should be read before UserControlOnlineGameList so that the list property returns the list
 * embedded in the main control.
 */
using System.Windows.Media.Animation;
using OnlinePlatform;
using SystemCommon;
using SystemCommon.SysModel;
using SystemData.Model;
using Plugin_OnlineGame.Model;
using Plugin_OnlineGame.Service;
using SystemCommon.HttpRequest;
using SystemCore;
using System;
using System.Windows.Controls;
using System.Windows;
using System.IO;

namespace Plugin_OnlineGame.Common
{
    public class MainHelper
    {
        /// <summary>
        /// 自身配置文件名称
        /// </summary>
        public static readonly string SelfConfigFileName = "Plugin_OnlineGame.xml";

        /// <summary>
        /// 配置文件所在文件夹名称
        /// </summary>
        public static readonly string ConfigFileFolder = "Configuration";

        /// <summary>
        /// 游戏服务器地址: ServiceURL and ServiceCmd of the config joined, like the server-address lookup.
        /// </summary>
        public static string GameListServer
        {
            // Reading this loads the configuration on first use. The two parts are joined with no
            // separator, so any slash between them has to be part of ServiceURL or ServiceCmd.
            get { return ModelSelfConfig.ServiceURL + ModelSelfConfig.ServiceCmd; }
        }

        /// <summary>
        /// 游戏列表的断开连接的处理方法
        /// </summary>
        public static Action<string, bool> GameListDisconnect = null;

        /// <summary>
        /// 大厅列表的断开连接的处理方法
        /// </summary>
        public static Action<string, bool> RoomListDisconnect = null;

        /// <summary>
        /// 游戏中的断开连接的处理方法
        /// </summary>
        public static Action<string> GamingDisconnect = null;

        /// <summary>
        /// 是否需要自动重连
        /// </summary>
        public static bool NeedReconnect = false;

        /// <summary>
        /// 初始化加载标记
        /// </summary>
        public static bool IsFirstInit = true;

        /// <summary>
        /// 网络平台
        /// </summary>
        private static NetHookClient _onlinePlatform = null;

        public static NetHookClient OnlinePlatform
        {
            get
            {
                if(_onlinePlatform == null)
                {
                    // A client built here has no disconnect or kick callbacks.
                    // SwitchOnOnlinePlatform replaces it with one that has them before starting.
                    // Reading ServerURL here may trigger the server address fetch.
                    _onlinePlatform = new NetHookClient(CommonBaseHelper.AppDirectory, ServerURL.info.onlineServer);
                }

                return _onlinePlatform;
            }
        }

        /// <summary>
        /// 开启或关闭网络平台
        /// </summary>
        /// <returns>网络平台是否已启动</returns>
        public static bool SwitchOnOnlinePlatform(bool isStart)
        {
            if(isStart)
            {
                // Reading OnlinePlatform may first build a bare client. That client is then
                // dropped for a new instance with both callbacks attached, and Start runs on the
                // new instance through the property.
                if(OnlinePlatform.IsStart == false)
                {
                    _onlinePlatform = new NetHookClient(CommonBaseHelper.AppDirectory, ServerURL.info.onlineServer);
                    _onlinePlatform.DisconnectsServerNotifyCallBack = new Action(Disconnect);
                    _onlinePlatform.KickUserNotifyCallBack = new Action(KickUser);
                    OnlinePlatform.Start();
                }
            }
            else
            {
                // Stopping keeps the same instance, so a later start request sees IsStart false
                // and builds a fresh client with callbacks.
                if(OnlinePlatform.IsStart)
                {
                    OnlinePlatform.Stop();
                }
            }

            // Returns the state after the call, so false on a start request means Start did not
            // bring the client up.
            return OnlinePlatform.IsStart;
        }

        /// <summary>
        /// 因网络原因引起的断开连接时的处理方法
        /// </summary>
        public static void Disconnect()
        {
            // Set before any handler runs, so handlers that read NeedReconnect already see a
            // network loss.
            NeedReconnect = true;
            if(GamingDisconnect != null)
            {
                GamingDisconnect.Invoke("");
            }

            // Only one list handler runs: the room list handler if one is registered, otherwise
            // the game list handler.
            if(RoomListDisconnect != null)
            {
                RoomListDisconnect.Invoke("网络原因连接中断", true);
            }
            else if(GameListDisconnect != null)
            {
                GameListDisconnect.Invoke("网络原因连接中断", true);
            }
        }

        /// <summary>
        /// 被踢下线或账号在其他地方登陆的处理方法
        /// </summary>
        public static void KickUser()
        {
            NeedReconnect = false;
            // The current user is cleared before notifying, so handlers already see the user as
            // logged out.
            Global.CurrentUser = null;
            if(GamingDisconnect != null)
            {
                GamingDisconnect.Invoke("");
            }

            if(RoomListDisconnect != null)
            {
                RoomListDisconnect.Invoke("账号已下线", false);
            }
            else if(GameListDisconnect != null)
            {
                GameListDisconnect.Invoke("账号已下线", false);
            }
        }

        /// <summary>
        /// 控制网络连接异常时的提示
        /// </summary>
        /// <param name="blShow">是否显示</param>
        public static void ShowNetWorkError(bool blShow = false)
        {
            // Reading UserControlMain here builds the main control if it does not exist yet. The
            // error grid and the main panel are always switched together, so exactly one of them
            // is visible.
            if (blShow == true)
            {
                UserControlMain.gdNetWorkError.Visibility = Visibility.Visible;
                UserControlMain.dpMain.Visibility = Visibility.Collapsed;
            }
            else
            {
                UserControlMain.gdNetWorkError.Visibility = Visibility.Collapsed;
                UserControlMain.dpMain.Visibility = Visibility.Visible;
            }
        }


        #region 公共方法

        /// <summary>
        /// 自身的UI内容
        /// </summary>
        private static UserControlMain _userControlMain = null;
        /// <summary>
        /// 自身的UI内容
        /// </summary>
        public static UserControlMain UserControlMain
        {
            get
            {
                if(_userControlMain == null)
                {
                    // The theme is requested before the main control is constructed, and the order
                    // of these calls keeps it that way.
                    var pluginTheme = "DarkSlateGray";　//　设置主题色
                    ThemeHelper.GetPluginTheme(pluginTheme);

                    _userControlMain = new UserControlMain();
                    // Points the game-list field at the list inside the main control. This
                    // replaces any standalone list created earlier by UserControlOnlineGameList,
                    // so both properties then refer to the same instance.
                    _userControlOnlineGameList = _userControlMain.ucGameList;
                }

                return _userControlMain;
            }
        }

        /// <summary>
        /// 加载控件到指定容器中
        /// </summary>
        public static void ChangeContent(UserControl uc)
        {
            // Every child of the main panel is removed first, so afterwards the panel holds only
            // uc. WPF rejects adding an element that already has another parent.
            UserControlMain.dpMain.Children.Clear();
            UserControlMain.dpMain.Children.Add(uc);
        }

        /// <summary>
        /// 游戏列表
        /// </summary>
        private static UserControlOnlineGameList _userControlOnlineGameList = null;

        /// <summary>
        /// 游戏列表
        /// </summary>
        public static UserControlOnlineGameList UserControlOnlineGameList
        {
            get
            {
                if(_userControlOnlineGameList == null)
                {
                    // Only reached when UserControlMain has not been read yet. This standalone
                    // instance is replaced once UserControlMain is first read.
                    _userControlOnlineGameList = new UserControlOnlineGameList();
                }

                return _userControlOnlineGameList;
            }
        }

        /// <summary>
        /// 自身的配置
        /// </summary>
        private static ModelSelfConfig _modelSelfConfig = null;
        /// <summary>
        /// 读取自身的配置
        /// </summary>
        public static ModelSelfConfig ModelSelfConfig
        {
            get
            {
                if(_modelSelfConfig == null)
                {
                    // Resolves to AppDirectory, then the Configuration folder, then
                    // Plugin_OnlineGame.xml.
                    var config_path = Path.Combine(CommonBaseHelper.AppDirectory,ConfigFileFolder,SelfConfigFileName);
                    _modelSelfConfig = XMLHelper<ModelSelfConfig>.LoadFromFile(config_path);

                    //如果配置文件中无内容，则使用默认配置
                    if(_modelSelfConfig == null)
                    {
                        // A null load falls back to the built-in defaults. The result is cached
                        // either way, so later edits to the file are not reread while the process
                        // runs.
                        _modelSelfConfig = ModelSelfConfigHelper.PLConfig;
                    }
                }

                return _modelSelfConfig;
            }
        }

        /// <summary>
        /// 获取文件存储地址-网址格式
        /// </summary>
        /// <param name="strURL">存储文件地址</param>
        /// <returns>返回可访问路径</returns>
        public static string GetFileAddress(string strURL)
        {
            // A value that StringHelper.IsStringUrl accepts is returned unchanged; anything else
            // is treated as a path relative to the file server.
            if(StringHelper.IsStringUrl(strURL) == true)
            {
                return strURL;//如果是网址格式，则直接返回
            }
            else
            {
                return GetRealFilePath(strURL);
            }
        }

        /// <summary>
        /// 获取文件存储地址
        /// </summary>
        /// <param name="strURL">存储文件地址</param>
        /// <returns>返回可访问路径</returns>
        public static string GetRealFilePath(string strURL)
        {
            // The prefix and the path are joined by plain concatenation with no separator added:
            // prefix "files/" with "a.png" gives "files/a.png", while "files" with "a.png" gives
            // "filesa.png". An empty or null fileserver switches the prefix to the backup link.
            if(string.IsNullOrEmpty(ServerURL.info.fileserver))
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
        /// 服务器URL全局模型
        /// </summary>
        private static ModelServerURLCollections _serverURL = null;

        /// <summary>
        /// 服务器URL全局模型
        /// </summary>
        public static ModelServerURLCollections ServerURL
        {
            get
            {
                // A failed result is still returned, so callers such as OnlinePlatform and
                // GetRealFilePath read info from it without checking ErrorMsg.
                if(_serverURL == null || !string.IsNullOrEmpty(_serverURL.ErrorMsg))
                {
                    // Cached after the first good result; a failed lookup is made again on the
                    // next read.
                    _serverURL = ServiceServerURL.GetServerURL();
                }

                return _serverURL;
            }
        }
        #endregion
    }
}
