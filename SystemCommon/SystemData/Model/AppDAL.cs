/*
 * Keeps the installed apps in one XML file that is read whole and written back whole on each
 * change. A static lock keeps reads and writes from interleaving across instances in this process.
 */
using System.Collections.Generic;
using System.IO;
using SystemCommon;
using SystemCore;

namespace SystemData.Model
{
    /// <summary>
    /// 已安装应用的存储: the apps in one XML file (StorePath), keyed by AppKey.
    /// </summary>
    public class AppDAL
    {
        public static string StorePath = Path.Combine(CommonBaseHelper.AppDirectory, "Data", "AppList.xml");

        private static readonly object SyncRoot = new object();

        public List<AppInfo> SelectAll()
        {
            lock (SyncRoot)
            {
                // A missing or unreadable file gives an empty list.
                return XMLHelper<List<AppInfo>>.LoadFromFile(StorePath) ?? new List<AppInfo>();
            }
        }

        public void InsertOrUpdate(AppInfo app)
        {
            lock (SyncRoot)
            {
                // SelectAll takes the same lock again, which a C# lock allows on the thread that
                // already holds it.
                var apps = SelectAll();
                // A stored entry with the same AppKey is replaced in place and keeps its position;
                // otherwise the app is appended.
                var index = apps.FindIndex(x => x.AppKey == app.AppKey);
                if (index < 0)
                {
                    apps.Add(app);
                }
                else
                {
                    apps[index] = app;
                }
                XMLHelper<List<AppInfo>>.SaveToFile(apps, StorePath);
            }
        }

        public void Delete(AppInfo app)
        {
            lock (SyncRoot)
            {
                var apps = SelectAll();
                // Removes every entry with this AppKey; the file is rewritten even when nothing
                // matched.
                apps.RemoveAll(x => x.AppKey == app.AppKey);
                XMLHelper<List<AppInfo>>.SaveToFile(apps, StorePath);
            }
        }
    }
}
