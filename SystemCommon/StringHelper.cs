using System;

namespace SystemCommon
{
    /// <summary>
    /// 字符串/网址辅助.
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// 备用文件服务器: prefix of relative file addresses when the server names no file server.
        /// </summary>
        public static string BackUpFileServerLink = "http://127.0.0.1:8080/files/";

        /// <summary>
        /// 是否改用备用线路 (GetBackLink) for downloads.
        /// </summary>
        public static bool IsEnableBackLink = false;

        /// <summary>
        /// 是否为网址 (absolute http, https or ftp address).
        /// </summary>
        public static bool IsStringUrl(string str)
        {
            Uri uri;
            return Uri.TryCreate(str, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeFtp);
        }

        /// <summary>
        /// 备用线路: the same file on the backup file server, whose files lie under the same
        /// folder (its link's path, "files/") as on the file server.
        /// </summary>
        public static string GetBackLink(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return BackUpFileServerLink + url;
            }
            var path = uri.PathAndQuery.TrimStart('/');
            var folder = new Uri(BackUpFileServerLink).AbsolutePath.TrimStart('/');
            return BackUpFileServerLink + (path.StartsWith(folder, StringComparison.OrdinalIgnoreCase) ? path.Substring(folder.Length) : path);
        }

        /// <summary>
        /// 获取网络文件名: the last path segment of url, without its query; unescaped when
        /// isDecode is set.
        /// </summary>
        public static string GetNetworkFileName(string url, bool isDecode)
        {
            if (string.IsNullOrEmpty(url))
            {
                return string.Empty;
            }
            var path = url.Split('?', '#')[0];
            var name = path.Substring(path.LastIndexOf('/') + 1);
            return isDecode ? Uri.UnescapeDataString(name) : name;
        }

        /// <summary>
        /// 运行库安装状态文字
        /// </summary>
        public static readonly System.Collections.Generic.Dictionary<EntitiesCommen.EnumStringResouceState, string> StrState =
            new System.Collections.Generic.Dictionary<EntitiesCommen.EnumStringResouceState, string>
            {
                { EntitiesCommen.EnumStringResouceState.installsuccess, "安装成功" },
                { EntitiesCommen.EnumStringResouceState.installfail, "安装失败" },
                { EntitiesCommen.EnumStringResouceState.download, "正在下载" },
                { EntitiesCommen.EnumStringResouceState.installing, "正在安装" },
                { EntitiesCommen.EnumStringResouceState.noinstall, "未安装" },
                { EntitiesCommen.EnumStringResouceState.checkserver, "获取服务器地址失败" },
                { EntitiesCommen.EnumStringResouceState.checknetwork, "网络未连接，请检查网络" },
                { EntitiesCommen.EnumStringResouceState.downag, "重新下载" }
            };
    }
}
