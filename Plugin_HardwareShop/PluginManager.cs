/*
 * Connects the plugin to the host through IPluginManager, always handing out MainHelper's single
 * shared main view. PluginInit trims four image cache folders, PluginComeIn reloads the hardware
 * list on each entry, and ChangeContent swaps what the main panel shows. Most of the remaining
 * interface members have empty bodies.
 */
using IPlugin;
using Plugin_HardwareShop.Common;
using SystemCommon;

namespace Plugin_HardwareShop
{
    public class PluginManager : IPluginManager
    {
        /// <summary>
        /// Ignores objparam and needRefresh and returns the same instance on every call.
        /// </summary>
        public System.Windows.Controls.UserControl GetPluginMainPage(object objparam, bool needRefresh)
        {
            return MainHelper.UserControlMain;
        }

        public System.Windows.Controls.UserControl GetPluginGoToDetailPage(string ResoursID)
        {
            return null;
        }

        /// <summary>
        /// Clearing first leaves uc as the only child of dpMain.
        /// </summary>
        public static void ChangeContent(System.Windows.Controls.UserControl uc)
        {
            MainHelper.UserControlMain.dpMain.Children.Clear();
            MainHelper.UserControlMain.dpMain.Children.Add(uc);
        }

        public void PluginInit()
        {
            // Every folder is passed the same age limit of 30.
            CacheableImageHelper.DeleteOldCacheFiles(@"Carousel", 30);
            CacheableImageHelper.DeleteOldCacheFiles(@"GoldBall", 30);
            CacheableImageHelper.DeleteOldCacheFiles(@"QRCode", 30);
            CacheableImageHelper.DeleteOldCacheFiles(@"Icon", 30);
        }

        public void PluginExit()
        {
        }

        public void PluginDispose()
        {
        }

        public void PluginGetMessage(string strMessage, object objParam, string CmdFromPluginKey = "", string CmdToPluginKey = "")
        {

        }

        public void StopMedia_Video()
        {

        }

        public void StopMedia_Music()
        {

        }

        public void StopInput_GamepadAndKeyboard()
        {

        }

        public void PluginComeIn(System.Action action = null, EntryPoint entryPoint = EntryPoint.Hall)
        {
            // Ignores action and entryPoint; the list data is reloaded on every entry.
            MainHelper.UserControlMain.ucHardwareList.InitData();
        }
    }
}
