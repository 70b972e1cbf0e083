using System;
using System.Windows.Controls;

namespace IPlugin
{
    /// <summary>
    /// What every plug-in's PluginManager offers its host: the shell (TaskManager) finds one in each
    /// Plugin_*.dll, calls PluginInit once, hosts the page GetPluginMainPage returns and calls
    /// PluginComeIn with the way back; PluginExit when the page is left, PluginDispose when the shell ends.
    /// </summary>
    public interface IPluginManager
    {
        /// <summary>Called once after the plug-in is loaded.</summary>
        void PluginInit();

        /// <summary>Called each time the plug-in's page is shown; action leads back to where the host came from.</summary>
        void PluginComeIn(Action action = null, EntryPoint entryPoint = EntryPoint.Normal);

        /// <summary>Called when the host leaves the plug-in's page.</summary>
        void PluginExit();

        /// <summary>Called once when the host ends.</summary>
        void PluginDispose();

        /// <summary>The plug-in's main page.</summary>
        UserControl GetPluginMainPage(object objparam, bool needRefresh);

        /// <summary>The plug-in's page for one resource (a deep link).</summary>
        UserControl GetPluginGoToDetailPage(string resoursID);

        /// <summary>A message from another plug-in or the host.</summary>
        void PluginGetMessage(string strMessage, object objParam, string cmdFromPluginKey = "", string cmdToPluginKey = "");

        #region IPluginGameManager 成员

        /// <summary>Stops the plug-in's music before a game or emulator takes over.</summary>
        void StopMedia_Music();

        /// <summary>Stops the plug-in's video before a game or emulator takes over.</summary>
        void StopMedia_Video();

        /// <summary>Stops the plug-in's gamepad and keyboard handling before a game or emulator takes over.</summary>
        void StopInput_GamepadAndKeyboard();

        #endregion
    }
}
