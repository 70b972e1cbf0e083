using System.IO;

namespace SystemCommon
{
    /// <summary>
    /// 联网游戏程序: the program and process of an online game started from its start-up file.
    /// </summary>
    public static class OnlineGameHelper
    {
        /// <summary>
        /// The process name (file name without .exe) of the game started by exe; "" for none.
        /// </summary>
        public static string GetOnlineGameFileName(string exe)
        {
            return string.IsNullOrEmpty(exe) ? "" : Path.GetFileNameWithoutExtension(exe);
        }

        /// <summary>
        /// The full path of the game's main program started by exe.
        /// </summary>
        public static string GetOnlineGameMainFile(string exe)
        {
            return Path.GetFullPath(exe);
        }
    }
}
