using System;
using System.IO;
using SystemCommon;

namespace SystemUtility
{
    /// <summary>
    /// 运行记录: appends one line per event (time, type, name, detail, tab-separated) to
    /// Data\ActiveRecords.log beside the program. Recording never throws.
    /// </summary>
    public static class ActiveRecordsHelper
    {
        public enum PlatformActiveType
        {
            开始运行,
            退出运行,
            Upgrade
        }

        public static string RecordPath = Path.Combine(CommonBaseHelper.AppDirectory, "Data", "ActiveRecords.log");

        public static void RecordPlatformActiveInfo(PlatformActiveType type, string name, string detail)
        {
            RecordPlatformActiveInfo(type.ToString(), name, detail);
        }

        public enum GameActiveType
        {
            /// <summary>下载</summary>
            DOWN,
            /// <summary>安装</summary>
            INSTALL,
            /// <summary>运行</summary>
            RUN
        }

        /// <summary>
        /// Records an event of a game: a line in RecordPath, and the same sent to the game's server
        /// (serverUrl, cmd RecordGameActive) in the background. Recording never throws.
        /// </summary>
        public static void RecordGameActiveInfo(int gameId, GameActiveType type, string serverUrl, string gameName)
        {
            RecordPlatformActiveInfo(type.ToString(), gameId.ToString(), gameName);
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                var dic = new RequestDictionary();
                dic.Add("tp", CommonBaseHelper.TpValue);
                dic.Add("cmd", "RecordGameActive");
                dic.Add("gameid", gameId);
                dic.Add("type", type.ToString());
                dic.Add("name", gameName);
                dic.Add("tn", CommonBaseHelper.TnValue);
                new DefaultRequestClient(serverUrl).DoExecute(dic, SystemCommon.HttpRequest.RequestType.POST);
            });
        }

        private static void RecordPlatformActiveInfo(string type, string name, string detail)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(RecordPath));
                File.AppendAllText(RecordPath, string.Join("\t", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), type, name, detail) + Environment.NewLine);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, RecordPath);
            }
        }

        public enum ProductActiveType
        {
            Visited,
            OBSERVE
        }

        /// <summary>
        /// 商品记录: a line in RecordPath for a product (by id) visited or its shop page opened, with
        /// the shop's server. Recording never throws.
        /// </summary>
        public static void RecordProductActiveInfo(int productId, ProductActiveType type, string serverUrl, string detail = "")
        {
            RecordPlatformActiveInfo(type.ToString(), productId.ToString(), serverUrl + " " + detail);
        }
    }
}
