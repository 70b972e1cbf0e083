/*
 * Holds the plugin's shared static state: lazily created views, the server addresses, the local
 * configuration and the image cache path patterns. Each property builds or loads its value on
 * first read and keeps it in a static field, so later reads return the same object. The ServerURL,
 * DefaultServerURL, FileServerURL and GetRealFilePath members all read from one cached server
 * list. MainServerURL reads the cached ModelSelfConfig. Reset only drops the main view, so the
 * next read of UserControlMain builds a new one.
 */
using System;
using System.IO;
using System.Windows;
using SystemCommon.SysModel;
using SystemCommon;

namespace Plugin_DrabeTor.Common
{
    public class MainHelper
    {
        /// <summary>
        /// Used as a folder name in the local config path, so it reads as
        /// cd_config/28052/SelfConfig.xml under the app directory.
        /// </summary>
        public readonly static string AppKey = "28052";

        public readonly static string ConfigFileName = "Plugin_DrabeTor.config";

        public readonly static string SelfConfigFileName = "SelfConfig.xml";

        private static UserControlMain _userControlMain = null;

        private static UserControlDrabeTorList _userControlDrabeTorList = null;

        /// <summary>
        /// Creating the main view also points the list field at the list embedded inside it. After
        /// that, UserControlDrabeTorList returns that embedded list rather than building a separate
        /// one.
        /// </summary>
        public static UserControlMain UserControlMain
        {
            get
            {
                if (_userControlMain == null)
                {
                    _userControlMain = new UserControlMain();

                    _userControlDrabeTorList = _userControlMain.ucDrabeTorList;
                }

                return _userControlMain;
            }
        }

        /// <summary>
        /// If this is read before UserControlMain, a standalone list is created here. A later first
        /// read of UserControlMain replaces it with the embedded list.
        /// </summary>
        public static UserControlDrabeTorList UserControlDrabeTorList
        {
            get
            {
                if (_userControlDrabeTorList == null)
                {
                    _userControlDrabeTorList = new UserControlDrabeTorList();
                }

                return _userControlDrabeTorList;
            }
        }

        /// <summary>
        /// 回调方法，用于切换数据时调用
        /// </summary>
        public static Action CallBack;

        #region ShowNetWorkError
        /// <summary>
        /// Reading UserControlMain here creates the main view if it does not exist yet. The default
        /// false hides the error grid and shows the main panel.
        /// </summary>
        public static void ShowNetWorkError(bool blShow = false)
        {
            if (blShow)
            {
                UserControlMain.gdNetWorkError.Visibility = Visibility.Visible;
                UserControlMain.dpMain.Visibility = Visibility.Hidden;
            }
            else
            {
                UserControlMain.gdNetWorkError.Visibility = Visibility.Hidden;
                UserControlMain.dpMain.Visibility = Visibility.Visible;
            }
        }
        #endregion

        #region Invoke
        /// <summary>
        /// Returns whether a callback was set and run, so callers can tell a missing callback from
        /// a completed one.
        /// </summary>
        public static bool Invoke()
        {
            if (CallBack != null)
            {
                CallBack();

                return true;
            }

            return false;
        }
        #endregion

        #region Reset
        /// <summary>
        /// Only the main view is cleared. UserControlDrabeTorList keeps returning the old embedded
        /// list until UserControlMain is read again and replaces it.
        /// </summary>
        public static void Reset()
        {
            _userControlMain = null;
        }
        #endregion

        #region 服务器列表
        /// <summary>
        /// The command is appended with no separator. For example, ServiceURL "x/" and ServiceCmd
        /// "y" give "x/y", and an empty ServiceCmd gives "x/".
        /// </summary>
        public static string MainServerURL
        {
            get
            {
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

        private static Plugin_DrabeTor.Model.ModelServerURLCollections _serverURL = null;
        public static Plugin_DrabeTor.Model.ModelServerURLCollections ServerURL
        {
            get
            {
                // The null check also covers a null result from GetServerURL, which makes the next
                // read fetch again.
                if (_serverURL == null)
                {
                    _serverURL = Plugin_DrabeTor.Service.ServiceServerURL.GetServerURL();
                }

                return _serverURL;
            }
        }

        public static string DefaultServerURL
        {
            get
            {
                return ServerURL.info.defaultserver;
            }
        }

        /// <summary>
        /// When no file server is given, this falls back to the default server.
        /// </summary>
        public static string FileServerURL
        {
            get
            {
                if (string.IsNullOrEmpty(ServerURL.info.fileserver))
                {
                    return ServerURL.info.defaultserver;
                }
                else
                {
                    return ServerURL.info.fileserver;
                }
            }
        }
        /// <summary>
        /// Unlike FileServerURL, this falls back to StringHelper.BackUpFileServerLink rather than
        /// the default server. The path is joined by plain concatenation, so strURL must already
        /// carry any leading separator the server needs.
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
        #endregion

        #region 获取本地配置文件
        public static ModelSelfConfig ModelSelfConfig
        {
            get
            {
                if (_modelSelfConfig == null)
                {
                    _modelSelfConfig = new ModelSelfConfig();

                    //优先读取本地配置文件
                    string strFullFilePath = Path.Combine(CommonBaseHelper.AppDirectory, "cd_config", AppKey, SelfConfigFileName);
                    // The loaded file replaces the freshly created object. A null result from the
                    // load, which the check below handles, falls through to the built-in default.
                    _modelSelfConfig = SystemCore.XMLHelper<ModelSelfConfig>.LoadFromFile(strFullFilePath);

                    if (_modelSelfConfig == null)
                    {   //使用默认配置
                        _modelSelfConfig = ModelSelfConfigHelper.GMConfig;
                    }
                }

                return _modelSelfConfig;
            }
        }
        #endregion

        /// <summary>
        /// Backing field of ModelSelfConfig, filled once on first read.
        /// </summary>
        private static SystemCommon.SysModel.ModelSelfConfig _modelSelfConfig = null;

        #region 图片缓存
        /// <summary>
        /// Cache file patterns of the list posters, the detail thumbnails and the large pictures;
        /// PluginInit clears files older than 30 days from the folder before the last '/'.
        /// </summary>
        public readonly static string img_DrabeTor_List = ConstString.ImageCachePath + "/{0}";

        /// <summary>
        /// Relative paths in string.Format form, where {0} takes the file name. The list pattern is
        /// instead rooted at ConstString.ImageCachePath.
        /// </summary>
        public readonly static string img_DrabeTor_Detail = "cache/pic1/{0}";

        public readonly static string img_BIG_PIC = "cache/pic4/{0}";
        #endregion

    }
}
