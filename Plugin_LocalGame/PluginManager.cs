using System;
using System.Windows.Controls;
using IPlugin;
using Plugin_LocalGame.Common;

namespace Plugin_LocalGame
{
    /// <summary>
    /// Both page requests return the one shared page; coming in shows the local games (or why there
    /// are none) with the host's way back.
    /// </summary>
    public class PluginManager : IPluginManager
    {
        public void PluginInit()
        {
        }

        public void PluginComeIn(Action action = null, EntryPoint entryPoint = EntryPoint.Normal)
        {
            MainHelper.CallBack = action;
            MainHelper.ShowLocalGames();
        }

        public void PluginExit()
        {
        }

        public void PluginDispose()
        {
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
