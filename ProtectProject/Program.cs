/*
 * Entry point that allows a single instance, records the start and then runs the application in a
 * new application domain. If another process with the same name exists, that process's main window
 * is shown and brought forward, and this process returns. Otherwise an AppDomainManager proxy is
 * created in the new domain. Its Startup call runs the application until it ends.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Linq;
using SystemUtility;

namespace ProtectProject
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            var currentProcess = Process.GetCurrentProcess();
            #region 多实例
            var isMultipleInstances = false;
            var fileName = "VeldeRia";
            // isMultipleInstances is false, so the duplicate check always runs; processes are
            // matched by exact, case-sensitive name, excluding this process.
            if (!isMultipleInstances)
            {
                // 进程已经打开
                Process process = Process.GetProcesses()
                    .Where(p => p.Id != currentProcess.Id && p.ProcessName.Equals(currentProcess.ProcessName, StringComparison.Ordinal))
                    .FirstOrDefault();
                if (process != null)
                {
                    // 5 is the Win32 SW_SHOWNORMAL value, which restores a minimized window before
                    // it is brought forward.
                    int WS_SHOWNORMAL = 5;
                    ProcessHelper.ShowWindow(process.MainWindowHandle, WS_SHOWNORMAL);
                    ProcessHelper.SetForegroundWindow(process.MainWindowHandle);
                    return;
                }
            }
            #endregion

            //记录软件运行
            ActiveRecordsHelper.RecordPlatformActiveInfo(ActiveRecordsHelper.PlatformActiveType.开始运行, fileName, "");

            // The object is a cross-domain proxy of AppDomainManager, called through its own type.
            // Any exception here leads to Shutdown.
            AppDomainManager manager = null;
            try
            {
                manager = StartApplicationDomain(AppDomain.CurrentDomain);
                manager.Startup();
            }
            catch (Exception)
            {
                Shutdown(manager);
            }
        }

        private static AppDomainManager StartApplicationDomain(AppDomain current)
        {
            var name = "MyApplicationWrapperDomain";
            var setup = new AppDomainSetup()
            {
                ConfigurationFile = current.SetupInformation.ConfigurationFile,
                LoaderOptimization = LoaderOptimization.SingleDomain
            };
            // The new domain reuses this domain's configuration file. CreateInstance builds
            // AppDomainManager inside that domain from this assembly, and Unwrap returns the
            // proxy.
            var appDomain = AppDomain.CreateDomain(name, null, setup);
            return (AppDomainManager)appDomain.CreateInstance(typeof(Program).Assembly.GetName().Name, typeof(AppDomainManager).FullName).Unwrap();
        }

        /// <summary>
        /// Does nothing when the failure came before a manager existed, and ignores any exception
        /// thrown while shutting down.
        /// </summary>
        private static void Shutdown(AppDomainManager manager)
        {
            if (manager == null)
            {
                return;
            }

            try
            {
                manager.Shutdown();
            }
            catch
            {
            }
        }
    }
}
