using System;
using System.Windows;
using SystemCommon;
using SystemCommon.SysModel;
using SystemDownLoad;
using SystemInput;

namespace TaskManager
{
    /// <summary>
    /// The launcher shell: starts the shared services, the gamepad and the main window.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // Read the local game list now, before any plug-in shows or changes it.
            _ = LocalGameHelper.LocalGames.Count;
            // The store's updates and deletions wait for this restart, before its plug-ins load.
            AppUtils.ApplyPendingChanges();
            try
            {
                // The queue first: the supervisor takes the game downloads it has queued.
                Downloader.ResumeDownload();
                BTTaskManager.Manage();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "TaskManager: downloads");
            }
            // Each pad's presses reach the focused page as keys (XboxController's default behaviour).
            for (var i = 0; i < 4; i++)
            {
                XboxController.RetrieveController(i);
            }
            XboxController.StartPolling();
            new MainWindow().Show();
        }
    }
}
