using IPlugin;

namespace SystemCore
{
    /// <summary>
    /// 插件模块: a plug-in found by its key (SystemCoreHelper.GetPluginModuleByPluginKey).
    /// </summary>
    public class ModelPluginModule
    {
        /// <summary>
        /// The plug-in's assembly name, e.g. Plugin_Set.
        /// </summary>
        public string PluginKey { get; set; }

        public IPluginManager CurrentPluginManager { get; set; }
    }
}
