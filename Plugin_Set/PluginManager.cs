/*
 * Acts as the plugin entry object for the host shell. Both page requests hand back the single
 * shared main control from MainHelper, and ChangeContent swaps what that control displays.
 * PluginInit starts loading stored user data in the background, followed by automatic sign-in. The
 * remaining lifecycle, message and media hooks do nothing.
 */
using IPlugin;
using Plugin_Set.Common;
using System.Windows.Controls;

namespace Plugin_Set
{
    class PluginManager : IPluginManager
    {
        /// <summary>
        /// resoursID is not used; the detail page is the same main control as the main page.
        /// </summary>
        public UserControl GetPluginGoToDetailPage(string resoursID)
        {
            return MainHelper.UserControlMain;
        }

        public UserControl GetPluginMainPage(object objparam, bool needRefresh)
        {
            //返回主界面背景
            return MainHelper.UserControlMain;
        }

        public static void ChangeContent(UserControl uc)
        {
            // Clearing first leaves dpMain with only the new control; adding without it would
            // stack pages.
            MainHelper.UserControlMain.dpMain.Children.Clear();
            MainHelper.UserControlMain.dpMain.Children.Add(uc);
            // A settings page puts keyboard focus on basicSettingOperationItem when it is shown.
            if (uc is UserControlSetting)
            {
                var controlSetting = uc as UserControlSetting;
                controlSetting.basicSettingOperationItem.Focus();
            }
        }

        public void PluginComeIn(System.Action action = null, EntryPoint entryPoint = EntryPoint.Normal)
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

        /// <summary>
        /// The shell calls this once at start: the stored user data is read and the stored user
        /// signed in automatically, in the background.
        /// </summary>
        public void PluginInit()
        {
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                // Every stored entry is copied into Global.Context under its Key; a repeated key
                // keeps the last entry read.
                foreach (var item in new SystemData.Model.UserDataContextDAL().GetAll())
                {
                    SystemData.Model.Global.Context[item.Key] = item;
                }
                // Runs only after the context loop ends, in the same task. The returned result
                // tuple is dropped.
                Service.ServiceUserLogin.GetAutoLoginUser();
            });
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
