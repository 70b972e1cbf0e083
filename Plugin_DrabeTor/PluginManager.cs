/*
 * Implements IPluginManager by handing the host one shared control, MainHelper.UserControlMain,
 * and swapping what its dpMain panel shows. PluginInit prunes three image cache folders,
 * PluginComeIn loads list data and keeps the host's callback, and the other interface methods have
 * empty bodies. Every page change edits that same shared instance, so the host always receives an
 * object it may already be showing.
 */
using System;
using System.Windows.Controls;
using IPlugin;
using Plugin_DrabeTor.Common;

namespace Plugin_DrabeTor
{
    public class PluginManager : IPluginManager
    {
        public UserControl GetPluginMainPage(object objparam, bool needRefresh)
        {
            // MainHelper.Reset runs only when a refresh is requested; either way the returned
            // object is the same shared control.
            if (needRefresh)
            {
                MainHelper.Reset();
            }

            return MainHelper.UserControlMain;
        }

        public static void ChangeContent(UserControl uc)
        {
            // Clearing before adding leaves uc as the single child of dpMain, replacing whatever
            // page was shown.
            MainHelper.UserControlMain.dpMain.Children.Clear();
            MainHelper.UserControlMain.dpMain.Children.Add(uc);
        }

        public UserControl GetPluginGoToDetailPage(string ResoursID)
        {
            MainHelper.UserControlMain.dpMain.Children.Clear();
            MainHelper.UserControlMain.dpMain.Children.Add(new UserControlDrabeTorDetail(ResoursID));
            return MainHelper.UserControlMain;
        }

        public void PluginInit()
        {
            // Substring up to the last "/" yields the folder part of the path, e.g. "a/b/c.jpg"
            // gives "a/b"; a path with no "/" makes LastIndexOf return -1 and Substring throw.
            SystemCommon.CacheableImageHelper.DeleteOldCacheFiles(MainHelper.img_DrabeTor_List.Substring(0, MainHelper.img_DrabeTor_List.LastIndexOf("/")), 30);
            SystemCommon.CacheableImageHelper.DeleteOldCacheFiles(MainHelper.img_DrabeTor_Detail.Substring(0, MainHelper.img_DrabeTor_Detail.LastIndexOf("/")), 30);
            SystemCommon.CacheableImageHelper.DeleteOldCacheFiles(MainHelper.img_BIG_PIC.Substring(0, MainHelper.img_BIG_PIC.LastIndexOf("/")), 30);
        }

        public void PluginExit()
        {
            
        }

        public void PluginComeIn(Action action = null, EntryPoint entryPoint = EntryPoint.GrandMenu)
        {
            // The flag is set before InitData is called so the list control can see it during
            // loading.
            MainHelper.UserControlMain.ucDrabeTorList.IsFromInitData = true;
            MainHelper.UserControlMain.ucDrabeTorList.InitData(entryPoint);
            // A null action leaves any callback stored earlier in MainHelper.CallBack unchanged.
            if (action != null)
                MainHelper.CallBack = action;
        }

        public void PluginGetMessage(string strMessage, object objParam, string CmdFromPluginKey = "", string CmdToPluginKey = "")
        {
            
        }

        public void PluginDispose()
        {
            
        }

        #region IPluginGameManager 成员

        public void StopMedia_Video()
        {
            
        }

        public void StopMedia_Music()
        {
            
        }

        public void StopInput_GamepadAndKeyboard()
        {
            
        }
        #endregion
    }
}
