using System;

namespace SystemCommon.SysModel
{
    /// <summary>
    /// 本地游戏: saved as Game.xml (downloaded) or local.xml (imported) in the game's folder.
    /// </summary>
    [Serializable]
    public class LocalGame
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string ChineseName { get; set; }
        public string Size { get; set; }
        public string Path { get; set; }
        public string StartUpPath { get; set; }
        public string PosterPath { get; set; }
        /// <summary>
        /// 游戏启动前需要关闭的进程
        /// </summary>
        public string ExitProcesses { get; set; }
        public string Star { get; set; }
        public bool NeedDeleted { get; set; }
        /// <summary>
        /// 是否为导入的游戏
        /// </summary>
        public bool IsImport { get; set; }
        public DateTime DownloadCompleteTime { get; set; }
        public DateTime StartUpTime { get; set; }
    }
}
