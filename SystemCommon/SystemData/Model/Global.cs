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

        private static ValvanixUser _currentUser;

        /// <summary>
        /// 当前登录用户, null when signed out; a change is told to every handler in UserInfoChanged.
        /// </summary>
        public static ValvanixUser CurrentUser
        {
            get { return _currentUser; }
            set
            {
                if (_currentUser == value)
                {
                    return;
                }
                _currentUser = value;
                foreach (var handler in new List<System.Action>(UserInfoChanged.Values))
                {
                    handler();
                }
            }
        }

        /// <summary>
        /// 用户数据 by key (the avatar, ...).
        /// </summary>
        public static Dictionary<string, UserDataContext> Context = new Dictionary<string, UserDataContext>();

        /// <summary>
        /// 当前主题: the file holding the path of the theme chosen last, shared by the platform's programs.
        /// </summary>
        public static string ThemeValuePath = System.IO.Path.Combine(SystemCommon.CommonBaseHelper.AppDirectory, "Data", "Theme.cfg");

        /// <summary>
        /// Chooses the theme (a XAML ResourceDictionary file) for every program of the platform.
        /// </summary>
        public static void SetTheme(string themeFile)
        {
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(ThemeValuePath));
            System.IO.File.WriteAllText(ThemeValuePath, themeFile);
        }

        /// <summary>
        /// The theme chosen last, read from ThemeValuePath now (another program may have changed it); "" if none.
        /// </summary>
        public static string GetThemeValueByRealTime()
        {
            return System.IO.File.Exists(ThemeValuePath) ? System.IO.File.ReadAllText(ThemeValuePath).Trim() : "";
        }
    
        /// <summary>
        /// 用户变更的处理方法 by key (a screen's own key, so registering again replaces its handler).
        /// </summary>
        public static Dictionary<string, System.Action> UserInfoChanged = new Dictionary<string, System.Action>();
    }
}
