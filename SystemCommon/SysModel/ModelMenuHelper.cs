using System.Collections.Generic;
using System.IO;
using SystemCore;

namespace SystemCommon.SysModel
{
    /// <summary>
    /// 导航菜单项: the names of the optional entries of the host's menu (the intelligence service
    /// "IronFist", Android apps), kept in one XML file (MenuPath).
    /// </summary>
    public static class ModelMenuHelper
    {
        public const string IronFist = "IronFist";

        public static string MenuPath = Path.Combine(CommonBaseHelper.AppDirectory, "Data", "Menu.xml");

        public static List<string> MenuItems
        {
            get { return XMLHelper<List<string>>.LoadFromFile(MenuPath) ?? new List<string>(); }
        }

        public static void InstallIronFist(bool install)
        {
            InstallApkApp(IronFist, install);
        }

        /// <summary>
        /// Adds (install) or removes the named entry.
        /// </summary>
        public static void InstallApkApp(string name, bool install)
        {
            var items = MenuItems;
            items.Remove(name);
            if (install)
            {
                items.Add(name);
            }
            XMLHelper<List<string>>.SaveToFile(items, MenuPath);
        }
    }
}
