using System;
using System.IO;
using System.Linq;
using System.Reflection;
using SystemCommon;

namespace SystemCore
{
    /// <summary>
    /// 插件查找, as the shell finds its plug-ins (PluginLoader).
    /// </summary>
    public static class SystemCoreHelper
    {
        /// <summary>
        /// The plug-in pluginKey (Plugin_Xxx.dll) beside the caller's assembly or, installed by the
        /// application store, in Application\Xxx under the program's directory; PluginInit is called
        /// when needInit. Null when there is none.
        /// </summary>
        public static ModelPluginModule GetPluginModuleByPluginKey(Assembly assembly, string pluginKey, bool needInit)
        {
            var folders = new[]
            {
                Path.GetDirectoryName(assembly.Location),
                Path.Combine(CommonBaseHelper.AppDirectory, "Application", pluginKey.Substring(pluginKey.IndexOf('_') + 1))
            };
            foreach (var folder in folders.Where(x => File.Exists(Path.Combine(x, pluginKey + ".dll"))))
            {
                var manager = PluginLoader.FindPluginManagers(folder)
                    .FirstOrDefault(x => string.Equals(x.GetType().Assembly.GetName().Name, pluginKey, StringComparison.OrdinalIgnoreCase));
                if (manager != null)
                {
                    if (needInit)
                    {
                        manager.PluginInit();
                    }
                    return new ModelPluginModule { PluginKey = pluginKey, CurrentPluginManager = manager };
                }
            }
            return null;
        }
    }
}
