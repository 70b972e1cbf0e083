/*
 * Switches four Windows power options: lid action, hibernate and sleep through powercfg.exe, run
 * hidden and awaited, and the screen saver through the current user's registry.
 */
using System.Diagnostics;
using Microsoft.Win32;

namespace SystemCore
{
    /// <summary>
    /// 电源选项 (powercfg.exe and the screen-saver setting of the current user).
    /// </summary>
    public static class PowerOptionHelper
    {
        /// <summary>
        /// Turns the power option on or off.
        /// </summary>
        public static void ChangePowerSetting(PowerSettings setting, bool enable)
        {
            switch (setting)
            {
                case PowerSettings.Lid:
                    // lid action: 1 sleep, 0 do nothing
                    PowerCfg("/SETACVALUEINDEX SCHEME_CURRENT SUB_BUTTONS LIDACTION " + (enable ? 1 : 0));
                    // Setting both the AC and DC value makes the lid action the same on mains
                    // power and on battery.
                    PowerCfg("/SETDCVALUEINDEX SCHEME_CURRENT SUB_BUTTONS LIDACTION " + (enable ? 1 : 0));
                    // Reapplying the current scheme makes the changed index values take effect.
                    PowerCfg("/SETACTIVE SCHEME_CURRENT");
                    break;
                case PowerSettings.Hibernate:
                    PowerCfg("/HIBERNATE " + (enable ? "ON" : "OFF"));
                    break;
                case PowerSettings.ScreenSaver:
                    // CreateSubKey opens the key, or creates it if it is missing, before the value
                    // is written.
                    using (var key = Registry.CurrentUser.CreateSubKey(@"Control Panel\Desktop"))
                    {
                        key.SetValue("ScreenSaveActive", enable ? "1" : "0");
                    }
                    break;
                case PowerSettings.Sleep:
                    // minutes before sleep, 0 never
                    PowerCfg("/CHANGE standby-timeout-ac " + (enable ? 30 : 0));
                    // Both timeouts get the same value: enabling gives 30 minutes on either power
                    // source.
                    PowerCfg("/CHANGE standby-timeout-dc " + (enable ? 30 : 0));
                    break;
            }
        }

        private static void PowerCfg(string arguments)
        {
            // Each call blocks until powercfg exits, so the two lid values are written before
            // SETACTIVE runs.
            using (var process = Process.Start(new ProcessStartInfo("powercfg.exe", arguments) { UseShellExecute = false, CreateNoWindow = true }))
            {
                process.WaitForExit();
            }
        }
    }
}
