/*
 * Hosts the WPF application inside a separate application domain. Program creates this class there
 * through a proxy and calls Startup. Startup finds the one Application subclass in this assembly,
 * creates it and runs it until an explicit shutdown. Shutdown ends the application, then its
 * dispatcher, then the domain.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;

namespace ProtectProject
{
    public class AppDomainManager : MarshalByRefObject
    {
        private readonly Assembly _entryAssembly;

        public AppDomainManager()
        {
            _entryAssembly = Assembly.LoadFrom(Assembly.GetExecutingAssembly().CodeBase);
        }

        public void Startup()
        {
            InternalStartup(_entryAssembly);
        }

        public void Shutdown()
        {
            Application.Current.Shutdown();
            Dispatcher.CurrentDispatcher.InvokeShutdown();
            AppDomain.Unload(AppDomain.CurrentDomain);
        }

        private void InternalStartup(Assembly assembly)
        {
            // SingleOrDefault throws if more than one Application subclass exists; if none exists
            // it returns null, and CreateInstance then throws.
            var type = assembly.GetTypes().SingleOrDefault(x => typeof(Application).IsAssignableFrom(x));
            var app = Activator.CreateInstance(type) as Application;
            // With OnExplicitShutdown, closing windows does not end Run; only a Shutdown call
            // does.
            app.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            app.Run();
        }
    }
}
