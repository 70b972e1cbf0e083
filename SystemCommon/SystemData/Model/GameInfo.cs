/*
 * A game record stored by GameDAL; its GameId links it to its GameInfoDetail files and GamePatch.
 */
using System;

namespace SystemData.Model
{
    /// <summary>
    /// 加速器游戏的存储记录 (GameDAL).
    /// </summary>
    [Serializable]
    public class GameInfo
    {
        public int GameId { get; set; }
        public string Name { get; set; }
        public string ChineseName { get; set; }
        public int FileCount { get; set; }
        public string PosterUrl { get; set; }
        public string StartUpPath { get; set; }
        public string Path { get; set; }
        /// <summary>
        /// Nullable, so a record can hold no value here as well as true or false.
        /// </summary>
        public bool? IsDownloadCompleted { get; set; }
        public bool IsPause { get; set; }
        public bool NeedDeleted { get; set; }
        public string Size { get; set; }
        public string ExitProcesses { get; set; }
        public string Star { get; set; }
        public string R1 { get; set; }
    }
}
