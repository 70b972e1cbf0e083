using System;
using System.IO;

namespace SystemCommon
{
    /// <summary>
    /// 游戏昵称: gives an online game the platform user's name as the player's name.
    /// </summary>
    public static class ChangeNameHelper
    {
        /// <summary>
        /// The player name file the game reads at start, in its folder.
        /// </summary>
        public const string NameFile = "PlayerName.ini";

        /// <summary>
        /// Writes userName as the player name of the game in gamePath (its program is gameExe).
        /// </summary>
        public static void ChangeName(string userName, string gamePath, string gameExe)
        {
            try
            {
                File.WriteAllText(Path.Combine(gamePath, NameFile), "[Player]\r\nName=" + userName + "\r\nExe=" + Path.GetFileName(gameExe) + "\r\n");
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, gamePath);
            }
        }
    }
}
