/*
 * Loads this plugin's settings and derives the service and file addresses from them.
 * ModelSelfConfig reads an XML file from the Data folder under the application directory on first
 * access. ServerURL obtains the server list through ServiceServerURL, which itself reads
 * ModelSelfConfig. So the first GetRealFilePath call can trigger both the settings load and a
 * network request. Both results are kept in static fields shared by all callers.
 */
using SystemCommon;
using SystemCommon.SysModel;
using System.IO;
using Plugin_User.Service;
using Plugin_User.Model;

namespace Plugin_User.Common
{
    public class MainHelper
    {
        #region 获取配置文件

        public static readonly string SelfConfigFileName = "UserConfig.xml"; //当前插件配置文件

        public static readonly string ConfigFileFolder = "Data"; //配置文件夹


        /// <summary>
        /// Stays null until ModelSelfConfig is first read; once it holds a non-null value, that
        /// value is reused and the file is not read again.
        /// </summary>
        private static ModelSelfConfig _modelSelfConfig = null;

        public static ModelSelfConfig ModelSelfConfig
        {
            get
            {
                if (_modelSelfConfig == null)
                {
                    _modelSelfConfig = new ModelSelfConfig();

                    // With AppDirectory C:\App the path becomes C:\App\Data\UserConfig.xml.
                    string configFileFullPath = Path.Combine(CommonBaseHelper.AppDirectory, ConfigFileFolder, SelfConfigFileName);
                    _modelSelfConfig = SystemCore.XMLHelper<ModelSelfConfig>.LoadFromFile(configFileFullPath);

                    // A null load result falls back to the defaults from
                    // ModelSelfConfigHelper.PLConfig.
                    if (_modelSelfConfig == null)
                    {
                        _modelSelfConfig = ModelSelfConfigHelper.PLConfig;
                    }
                }
                return _modelSelfConfig;
            }
        } 
        #endregion 

        #region 获取服务器URL地址

        public static string MainServerURL
        {
            get
            {
                // Plain concatenation with no separator: ServiceURL "A" and ServiceCmd "B" give
                // "AB", and an empty or null ServiceCmd gives just "A".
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

        #endregion 

        /// <summary>
        /// Reading ServerURL here sends a network request whenever no error-free server list is
        /// stored yet. strURL is appended unchanged, so it must fit the prefix's trailing slash, if
        /// any. An empty fileserver, including after a failed lookup, falls back to
        /// StringHelper.BackUpFileServerLink.
        /// </summary>
        public static string GetRealFilePath(string strURL)
        {
            //目前仅采用用户服务器提供文件服务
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
        /// 返回各种服务器的相关URL地址
        /// </summary>
        private static ModelServerURLCollections _serverURL = null;
        /// <summary>
        /// Cached once it came without error; a failed lookup is asked again next time.
        /// </summary>
        public static ModelServerURLCollections ServerURL
        {
            get
            {
                // ServiceServerURL keeps its own copy under the same error rule, so a retry here
                // may still be answered from that copy.
                if (_serverURL == null || !string.IsNullOrEmpty(_serverURL.ErrorMsg))
                {
                    _serverURL = ServiceServerURL.GetServerURL();
                }
                return _serverURL;
            }
        }
    }
}
