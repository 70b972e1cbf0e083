using System;
using System.Collections.Generic;
using System.IO;
using SystemData.Model;

namespace SystemCommon
{
    /// <summary>
    /// 已安装应用: the list the application store and the navigation bar show, read from AppDAL
    /// on first use.
    /// </summary>
    public static class AppUtils
    {
        private static List<AppInfo> _appList;

        public static List<AppInfo> AppList
        {
            get { return _appList ?? (_appList = new AppDAL().SelectAll()); }
        }

        /// <summary>
        /// 导航栏中的安卓应用, set by UpdateNavigationApk.
        /// </summary>
        public static AppInfo NavigationApk { get; private set; }

        /// <summary>
        /// Set by the host: refreshes its navigation menu.
        /// </summary>
        public static Action NavigationMenuChanged;

        /// <summary>
        /// 删除安装包: the app's folder Application\AppKey; false when it cannot be removed.
        /// </summary>
        public static bool DeleteApk(AppInfo app)
        {
            try
            {
                var folder = Path.Combine(CommonBaseHelper.AppDirectory, "Application", app.AppKey);
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, app.Apk);
                return false;
            }
        }

        public static void UpdateNavigationMenuCallBack()
        {
            NavigationMenuChanged?.Invoke();
        }

        /// <summary>
        /// 设为导航栏应用, then refreshes the menu.
        /// </summary>
        public static void UpdateNavigationApk(AppInfo app)
        {
            NavigationApk = app;
            UpdateNavigationMenuCallBack();
        }

        /// <summary>
        /// 重置: the list is read from the store again on next use.
        /// </summary>
        public static void ResetApp()
        {
            _appList = null;
        }
    }
}
