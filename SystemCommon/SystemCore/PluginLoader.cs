using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using IPlugin;
using SystemCommon;

namespace SystemCore
{
    /// <summary>
    /// 插件查找: creates one IPluginManager of each class that implements it (internal ones too) in
    /// the Plugin_*.dll files of a folder. A plug-in key is its assembly name ("Plugin_Exit").
    /// </summary>
    public static class PluginLoader
    {
        /// <summary>
        /// The plug-ins beside the program, ordered by file name; a file that cannot be loaded is logged and skipped.
        /// </summary>
        public static List<IPluginManager> FindPluginManagers(string directory)
        {
            var managers = new List<IPluginManager>();
            foreach (var file in Directory.GetFiles(directory, "Plugin_*.dll").OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
            {
                try
                {
                    var assembly = Assembly.LoadFrom(file);
                    foreach (var type in GetLoadableTypes(assembly))
                    {
                        if (typeof(IPluginManager).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract)
                        {
                            managers.Add((IPluginManager)Activator.CreateInstance(type, true));
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex, file);
                }
            }
            return managers;
        }

        /// <summary>
        /// The assembly's types; when some cannot be loaded, the rest.
        /// </summary>
        private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null);
            }
        }
    }
}
