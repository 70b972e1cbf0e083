using System;
using System.Collections.Generic;
using System.IO;
using SystemCore;

namespace SystemCommon.SysModel
{
    /// <summary>
    /// 本地游戏列表: LocalGameList is the list of game folders kept in LGPath; LocalGames holds the
    /// game read from each folder's Game.xml (or local.xml for imported games). Both are read on
    /// first use.
    /// </summary>
    public static class LocalGameHelper
    {
        /// <summary>
        /// 本地游戏目录列表文件
        /// </summary>
        public static string LGPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PP2014", "localGameList.xml");

        public static List<string> LocalGameList = new List<string>();

        public static List<LocalGame> LocalGames = new List<LocalGame>();

        static LocalGameHelper()
        {
            if (File.Exists(LGPath))
            {
                LocalGameList = XMLHelper<List<string>>.LoadFromFile(LGPath) ?? new List<string>();
            }
            foreach (var folder in LocalGameList)
            {
                var file = folder + "\\Game.xml";
                if (!File.Exists(file))
                {
                    file = folder + "\\local.xml";
                }
                var game = XMLHelper<LocalGame>.LoadFromFile(file);
                if (game != null)
                {
                    LocalGames.Add(game);
                }
            }
        }
    }
}
