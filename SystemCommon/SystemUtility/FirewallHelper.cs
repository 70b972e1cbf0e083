/*
 * Adds a program to the Windows Firewall's authorized applications through late-bound COM. The
 * objects are found by ProgID, and every property and method is reached by reflection, so no
 * interop assembly is referenced. Any failure is logged with the path and swallowed, so callers
 * get no sign of success or failure.
 */
using System;
using System.Reflection;
using SystemCommon;

namespace SystemUtility
{
    /// <summary>
    /// Windows 防火墙: lets a game through the firewall (HNetCfg.FwMgr, the authorized applications list).
    /// </summary>
    public static class FirewallHelper
    {
        /// <summary>
        /// Adds the program at path, under name, to the firewall's allowed programs.
        /// </summary>
        public static void NetFwAddApps(string name, string path)
        {
            try
            {
                var managerType = Type.GetTypeFromProgID("HNetCfg.FwMgr");
                var appType = Type.GetTypeFromProgID("HNetCfg.FwAuthorizedApplication");
                // When either COM class is not registered, the method returns quietly before any
                // object is created.
                if (managerType == null || appType == null)
                {
                    return;
                }
                var app = Activator.CreateInstance(appType);
                Set(app, "Name", name);
                Set(app, "ProcessImageFileName", path);
                Set(app, "Enabled", true);
                // Goes from manager to LocalPolicy to CurrentProfile to AuthorizedApplications, so
                // the entry lands in the current profile only.
                var apps = Get(Get(Get(Activator.CreateInstance(managerType), "LocalPolicy"), "CurrentProfile"), "AuthorizedApplications");
                apps.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, apps, new[] { app });
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, path);
            }
        }

        private static object Get(object com, string property)
        {
            // InvokeMember dispatches by name at run time; a wrong name throws, and NetFwAddApps
            // catches and logs it.
            return com.GetType().InvokeMember(property, BindingFlags.GetProperty, null, com, null);
        }

        private static void Set(object com, string property, object value)
        {
            com.GetType().InvokeMember(property, BindingFlags.SetProperty, null, com, new[] { value });
        }
    }
}
