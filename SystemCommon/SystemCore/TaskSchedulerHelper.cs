using System.Diagnostics;
using System.IO;
using SystemCommon;

namespace SystemCore
{
    /// <summary>
    /// 计划任务 (Windows Task Scheduler, through schtasks.exe): the task that starts the platform at logon.
    /// </summary>
    public static class TaskSchedulerHelper
    {
        private static int Run(string arguments, out string output)
        {
            var info = new ProcessStartInfo("schtasks.exe", arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true
            };
            using (var process = Process.Start(info))
            {
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        /// <summary>
        /// Whether the task exists; with onlyEnabled, whether it exists and is not disabled.
        /// </summary>
        public static bool ExistTask(string taskName, bool onlyEnabled)
        {
            try
            {
                string output;
                if (Run("/Query /TN \"" + taskName + "\" /FO CSV /NH", out output) != 0)
                {
                    return false;
                }
                return !onlyEnabled || !(output.Contains("Disabled") || output.Contains("已禁用"));
            }
            catch (System.Exception ex)
            {
                LogHelper.Error(ex, taskName);
                return false;
            }
        }

        /// <summary>
        /// Creates (or replaces) the task that runs exe (in the program folder) at logon, with the highest rights.
        /// </summary>
        public static bool CreateTask(string exe, string taskName)
        {
            string output;
            var path = Path.Combine(CommonBaseHelper.AppDirectory, exe);
            return Run("/Create /TN \"" + taskName + "\" /TR \"\\\"" + path + "\\\"\" /SC ONLOGON /RL HIGHEST /F", out output) == 0;
        }

        public static bool DeleteTask(string taskName)
        {
            string output;
            return Run("/Delete /TN \"" + taskName + "\" /F", out output) == 0;
        }
    }
}
