using System.Collections.Generic;

namespace SystemData.Model
{
    /// <summary>
    /// 全局信息.
    /// </summary>
    public static partial class Global
    {
        /// <summary>
        /// 平台服务器地址, handed to CTDiskHelper.ParseDownLoadUrl.
        /// </summary>
        public static string ServerUrl = "http://127.0.0.1:8080/";

        /// <summary>
        /// 当前登录用户, null when signed out.
        /// </summary>
        public static ValvanixUser CurrentUser;

        /// <summary>
        /// 用户数据 by key (the avatar, ...).
        /// </summary>
        public static Dictionary<string, UserDataContext> Context = new Dictionary<string, UserDataContext>();
    }
}
