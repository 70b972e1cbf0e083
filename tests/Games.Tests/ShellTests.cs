/*
 * Tests that PluginLoader.FindPluginManagers finds one PluginManager in each plug-in assembly
 * beside the tests, and that a folder whose only plug-in file is not a real assembly yields an
 * empty result instead of an error.
 */
using System;
using System.IO;
using System.Linq;
using SystemCore;
using Xunit;

namespace Games.Tests
{
    /// <summary>
    /// The shell's plug-in discovery (TaskManager hosts what SystemCore.PluginLoader finds).
    /// </summary>
    public class ShellTests
    {
        [Fact]
        public void FindsThePluginManagerOfEachPluginBesideIt()
        {
            // Scans the test output folder, where the plug-in assemblies are copied.
            var managers = PluginLoader.FindPluginManagers(AppContext.BaseDirectory);

            Assert.Contains(managers, m => m.GetType().FullName == "Plugin_Exit.PluginManager");
            // Plugin_Set's manager is internal; Plugin_User (a library) has none.
            Assert.Contains(managers, m => m.GetType().FullName == "Plugin_Set.PluginManager");
            Assert.Contains(managers, m => m.GetType().FullName == "Plugin_LocalGame.PluginManager");
            Assert.Contains(managers, m => m.GetType().FullName == "Plugin_OnlineGame.PluginManager");
            Assert.Contains(managers, m => m.GetType().FullName == "Plugin_DrabeTor.PluginManager");
            Assert.Contains(managers, m => m.GetType().FullName == "Plugin_HardwareShop.PluginManager");
            Assert.Contains(managers, m => m.GetType().FullName == "Plugin_ApplicationPlatform.PluginManager");
            // Every type found is named PluginManager.
            Assert.All(managers, m => Assert.Equal("PluginManager", m.GetType().Name));
            // One manager per assembly: the count equals the number of distinct assemblies.
            Assert.Equal(managers.Count, managers.Select(m => m.GetType().Assembly).Distinct().Count());
        }

        [Fact]
        public void SkipsAPluginFileThatIsNoAssembly()
        {
            // A fresh empty folder, so only the broken file is scanned.
            var folder = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(folder, "Plugin_Broken.dll"), "not an assembly");

            // The loader skips the unreadable file and returns an empty list.
            Assert.Empty(PluginLoader.FindPluginManagers(folder));
        }
    }
}
