/*
 * Implements the plugin interface by swapping child controls inside the dpMain panel of the shared
 * MainHelper.UserControlMain and returning that same control to the host. Opening a detail page
 * and ChangeContent both clear the panel before adding one control, so it shows one view at a
 * time. The main-page request ignores its arguments and returns the control with whatever view it
 * already holds. The lifecycle, messaging and media-stop members do nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IPlugin;
using Plugin_ApplicationPlatform.Common;

namespace Plugin_ApplicationPlatform
{
    public class PluginManager : IPluginManager
    {
        public System.Windows.Controls.UserControl GetPluginGoToDetailPage(string resoursID)
        {
            MainHelper.UserControlMain.dpMain.Children.Clear();
            // The detail view's DoBack callback ignores its flag and goes back to the platform
            // view through MainHelper.
            MainHelper.UserControlMain.dpMain.Children.Add(new UserControlApplicationDetail(resoursID) { DoBack = flag => MainHelper.ReturnAppPlatform() });
            return MainHelper.UserControlMain;
        }

        public System.Windows.Controls.UserControl GetPluginMainPage(object objparam, bool needRefresh)
        {
            return MainHelper.UserControlMain;
        }

        /// <summary>
        /// 更新主页面显示内容
        /// </summary>
        /// <param name="uc"></param>
        public static void ChangeContent(UserControl uc)
        {
            MainHelper.UserControlMain.dpMain.Children.Clear();
            MainHelper.UserControlMain.dpMain.Children.Add(uc);
        }

        public void PluginComeIn(Action action = null, EntryPoint entryPoint = EntryPoint.FromMainPage)
        {
        }
         
        public void PluginDispose()
        {
        }
         
        public void PluginExit()
        {
        }
         
        public void PluginGetMessage(string strMessage, object objParam, string cmdFromPluginKey = "", string cmdToPluginKey = "")
        {
        }
         
        public void PluginInit()
        {
        }
         
        public void StopInput_GamepadAndKeyboard()
        {
        }
         
        public void StopMedia_Music()
        {
        }
         
        public void StopMedia_Video()
        {
        }
    }
}
