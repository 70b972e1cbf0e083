/*
 * Implements the IPluginManager entry points for this plugin. The lifecycle, messaging and media
 * or input stop calls are left empty here. Both page requests hand back the one shared main
 * control held by MainHelper.
 */
using System;
using IPlugin;
using SystemDownLoad;
using SystemUtility;
using System.Windows;
using System.Windows.Controls;
using SystemCommon;
using SystemCommon.SysControl;
using Plugin_Exit.Common;

namespace Plugin_Exit
{
    public class PluginManager : IPluginManager
    {
        public void PluginInit()
        {

        }
        public void PluginComeIn(Action action = null, EntryPoint entryPoint = EntryPoint.Launcher)
        {

        }
        public void PluginExit()
        {
        }
        public void PluginDispose()
        {

        }

        /// <summary>
        /// Ignores objparam and needRefresh, so the same instance comes back on every call and
        /// nothing is reset.
        /// </summary>
        public UserControl GetPluginMainPage(object objparam, bool needRefresh)
        {
            return MainHelper.UserControlMain;
        }
        /// <summary>
        /// The resource id is ignored, and detail navigation lands on the main control.
        /// </summary>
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
