using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
        /// 删除安装包: the app's folder Application\AppKey; false when it cannot be removed or lies
        /// outside the Application folder.
        /// </summary>
        public static bool DeleteApk(AppInfo app)
        {
            try
            {
                var root = Path.GetFullPath(Path.Combine(CommonBaseHelper.AppDirectory, "Application")) + Path.DirectorySeparatorChar;
                var folder = Path.GetFullPath(Path.Combine(root, app.AppKey));
                if (folder.Length <= root.Length || !folder.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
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

        /// <summary>
        /// 应用待处理的更改, at the program's start before any store plug-in is loaded: an app marked
        /// NeedUpdate is unpacked from the package the store left in Application\AppKey (a theme into
        /// Data\Plugins\AppKey) and recorded as installed; one marked ToBeDelete alone loses its
        /// files and its record, so the store can install it again.
        /// </summary>
        public static void ApplyPendingChanges()
        {
            var appDal = new AppDAL();
            foreach (var app in AppList.Where(x => x.NeedUpdate || x.ToBeDelete).ToList())
            {
                var folder = Path.Combine(CommonBaseHelper.AppDirectory, "Application", app.AppKey);
                var themeFolder = Path.Combine(CommonBaseHelper.AppDirectory, "Data/Plugins/" + app.AppKey);
                try
                {
                    if (app.NeedUpdate)
                    {
                        var package = Path.Combine(folder, app.AppKey + Constant.ApplicationPackageExt);
                        var sevenZip = new SevenZipUtils();
                        string fileName;
                        var isTheme = sevenZip.CheckArchiveType(package, folder, out fileName) == PackageType.Theme;
                        if (sevenZip.ExtractFiles(package, isTheme ? themeFolder : folder))
                        {
                            app.FileName = fileName;
                            app.NeedUpdate = false;
                            app.ToBeDelete = false;
                            appDal.InsertOrUpdate(app);
                        }
                    }
                    else if (DeleteApk(app))
                    {
                        if (!string.IsNullOrEmpty(app.FileName) && Directory.Exists(themeFolder))
                        {
                            Directory.Delete(themeFolder, true);
                        }
                        AppList.Remove(app);
                        appDal.Delete(app);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex, app.AppKey);
                }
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
