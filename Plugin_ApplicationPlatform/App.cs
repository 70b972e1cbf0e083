using System.IO;
using SystemCommon;
using Plugin_ApplicationPlatform.Common;

namespace Plugin_ApplicationPlatform
{
    /// <summary>
    /// 应用路径: the data folder under the program's directory and the detail pictures' cache.
    /// </summary>
    public static class App
    {
        public static string DataDirectoryPath
        {
            get { return Path.Combine(CommonBaseHelper.AppDirectory, "Data"); }
        }

        public static string CachePath
        {
            get { return CommonBaseHelper.AppDirectory + MainHelper.DetailImageCache_Path; }
        }
    }
}
