using System;
using System.Windows.Controls;
using IPlugin;
using Plugin_OnlineGame.Common;
using SystemCommon;

namespace Plugin_OnlineGame
{
    /// <summary>
    /// The shell's entry to the online games: the main page holds the game list (loaded and logged in when first
    /// shown); the community server link is closed when the shell ends.
    /// </summary>
    public class PluginManager : IPluginManager
    {
        public void PluginInit()
        {
            CacheableImageHelper.DeleteOldCacheFiles("GameDVDImage", 30);
        }

        public void PluginComeIn(Action action = null, EntryPoint entryPoint = EntryPoint.Normal)
        {
        }

        public void PluginExit()
        {
        }

        public void PluginDispose()
        {
            MainHelper.SwitchOnOnlinePlatform(false);
        }

        public UserControl GetPluginMainPage(object objparam, bool needRefresh)
        {
            return MainHelper.UserControlMain;
        }

        public UserControl GetPluginGoToDetailPage(string resoursID)
        {
            return MainHelper.UserControlMain;
        }

        public void PluginGetMessage(string strMessage, object objParam, string cmdFromPluginKey = "", string cmdToPluginKey = "")
        {
        }

        public void StopMedia_Music()
        {
        }

        public void StopMedia_Video()
        {
        }

        public void StopInput_GamepadAndKeyboard()
        {
        }
    }
}
