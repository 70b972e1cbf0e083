using System.Collections.Generic;
using System.IO;
using System.Linq;
using SystemCommon;
using SystemCore;

namespace SystemData.Model
{
    /// <summary>
    /// 本地登录用户存储: the users who signed in here, in Data\ValvanixUser.xml under the program folder.
    /// </summary>
    public class ValvanixUserDal
    {
        public static string FilePath
        {
            get { return Path.Combine(CommonBaseHelper.AppDirectory, "Data", "ValvanixUser.xml"); }
        }

        private static List<ValvanixUser> Load()
        {
            return XMLHelper<List<ValvanixUser>>.LoadFromFile(FilePath) ?? new List<ValvanixUser>();
        }

        /// <summary>
        /// 自动登录用户: the last stored user with auto-login on, or null.
        /// </summary>
        public ValvanixUser GetAutoLoginUser()
        {
            return Load().LastOrDefault(x => x.IsAutoLogIn);
        }

        /// <summary>
        /// 保存登录信息: replaces the stored entry of the same name.
        /// </summary>
        public void StoreLoginInfo(ValvanixUser user)
        {
            var users = Load();
            users.RemoveAll(x => x.Name == user.Name);
            users.Add(user);
            XMLHelper<List<ValvanixUser>>.SaveToFile(users, FilePath);
        }

        /// <summary>
        /// 注销: the user is no longer signed in automatically.
        /// </summary>
        public void LoginOut(ValvanixUser user)
        {
            var users = Load();
            foreach (var x in users.Where(x => x.Name == user.Name))
            {
                x.IsAutoLogIn = false;
            }
            XMLHelper<List<ValvanixUser>>.SaveToFile(users, FilePath);
        }
    }
}
