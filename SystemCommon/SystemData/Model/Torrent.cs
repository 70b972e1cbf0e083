using System;

namespace SystemData.Model
{
    /// <summary>
    /// BT下载任务 (game or, with IsNotGame, video), stored by TorrentDAL.
    /// </summary>
    [Serializable]
    public class Torrent
    {
        /// <summary>
        /// 游戏Id (numeric text for games)
        /// </summary>
        public string Id { get; set; }
        public string Name { get; set; }
        public string ChineseName { get; set; }
        public string BtUrl { get; set; }
        /// <summary>
        /// 视频种子文件名
        /// </summary>
        public string BtName { get; set; }
        public bool IsNotGame { get; set; }
        /// <summary>
        /// 存储主键
        /// </summary>
        public string UniqueCode { get; set; }
        public int HTask { get; set; }
        public int FileCount { get; set; }
        /// <summary>
        /// 剧集序号; only 0 downloads the poster.
        /// </summary>
        public int IndexOfSet { get; set; }
        public string PosterUrl { get; set; }
        public string Path { get; set; }
        public Patch Patch { get; set; }
        public bool IsPause { get; set; }
        public bool NeedDeleted { get; set; }
        public bool? IsDownloadCompleted { get; set; }
        public bool IsDecompression { get; set; }
        public bool PrepareFinished { get; set; }
        /// <summary>
        /// 解压进度 0-100
        /// </summary>
        public double Percent { get; set; }
        public string ExitProcesses { get; set; }
        public string Size { get; set; }
        public string StartUpPath { get; set; }
        public string Star { get; set; }
        public string MD5 { get; set; }
        /// <summary>
        /// 上次读到的已接收字节数 (speed display)
        /// </summary>
        public ulong Temp { get; set; }
    }
}
