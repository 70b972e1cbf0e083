using System.Collections.Generic;
using System.IO;
using SystemCommon;
using SystemCore;

namespace SystemData.Model
{
    /// <summary>
    /// 用户数据存储: the UserDataContext items, in Data\UserDataContext.xml under the program folder.
    /// </summary>
    public class UserDataContextDAL
    {
        public static string FilePath
        {
            get { return Path.Combine(CommonBaseHelper.AppDirectory, "Data", "UserDataContext.xml"); }
        }

        /// <summary>
        /// All stored items.
        /// </summary>
        public List<UserDataContext> GetAll()
        {
            return XMLHelper<List<UserDataContext>>.LoadFromFile(FilePath) ?? new List<UserDataContext>();
        }

        /// <summary>
        /// Stores the item, replacing the one with the same key.
        /// </summary>
        public void UpdateOrInsert(UserDataContext context)
        {
            var all = GetAll();
            all.RemoveAll(x => x.Key == context.Key);
            all.Add(context);
            XMLHelper<List<UserDataContext>>.SaveToFile(all, FilePath);
        }
    }
}
