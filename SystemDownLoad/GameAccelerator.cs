/*
 * Holds one game's download, unpack and launch state as public auto-properties with no logic of
 * its own, so outside code sets and reads every value and nothing here checks ranges or keeps
 * fields consistent. A new instance starts with null for every string, list and Patch, false for
 * the flags, 0 for the numbers and null for IsDownloadCompleted.
 */
using System.Collections.Generic;
using SystemData.Model;

namespace SystemDownLoad
{
    /// <summary>
    /// IsDownloadCompleted is a nullable bool with three states: null until assigned, then true or
    /// false. Percent is documented as 0 to 100 but nothing enforces it, and Star and Size are
    /// strings that callers must parse before comparing or adding them.
    /// </summary>
    public class GameAccelerator
    {
        /// <summary>
        /// 游戏所属加速器.
        /// </summary>
        public List<GameInfoDetail> Accelerator { get; set; }
        /// <summary>
        /// 游戏Id
        /// </summary>
        public int GameId { get; set; }
        /// <summary>
        /// 游戏外文名字
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 游戏中文名字
        /// </summary>
        public string ChineseName { get; set; }
        /// <summary>
        /// 游戏路径
        /// </summary>
        public string Path { get; set; }
        /// <summary>
        /// 游戏StartUp路径
        /// </summary>
        public string StartUpPath { get; set; }
        /// <summary>
        /// 游戏文件个数
        /// </summary>
        public int FileCount { get; set; }
        /// <summary>
        /// 游戏图片路径
        /// </summary>
        public string PosterUrl { get; set; }
        /// <summary>
        /// 游戏是否暂停
        /// </summary>
        public bool IsPause { get; set; }
        /// <summary>
        /// 游戏是否需要删除
        /// </summary>
        public bool NeedDeleted { get; set; }
        /// <summary>
        /// 游戏启动前需要关闭的进程
        /// </summary>
        public string ExitProcesses { get; set; }
        /// <summary>
        /// 游戏星星数
        /// </summary>
        public string Star { get; set; }
        /// <summary>
        /// 游戏是否全部准备完毕
        /// </summary>
        public bool PrepareFinished { get; set; }
        /// <summary>
        /// 游戏是否下载完成
        /// </summary>
        public bool? IsDownloadCompleted { get; set; }
        /// <summary>
        /// 游戏是否正在解压
        /// </summary>
        public bool IsDecompression { get; set; }
        /// <summary>
        /// 游戏的解压进度 0-100
        /// </summary>
        public double Percent { get; set; }
        /// <summary>
        /// 游戏解压速度
        /// </summary>
        public double Speed { get; set; }
        /// <summary>
        /// 游戏的补丁
        /// </summary>
        public Patch Patch { get; set; }
        /// <summary>
        /// 游戏大小
        /// </summary>
        public string Size { get; set; }
        /// <summary>
        /// BTUrl
        /// </summary>
        public string BtUrl { get; set; }
        /// <summary>
        /// 网盘分享地址 (online games set it): empty selects IsAccelerateEnabled, anything else
        /// IsOnlineAccelerateEnabled; stored with the game.
        /// </summary>
        public string R1 { get; set; }
        /// <summary>
        /// 是否出现错误
        /// </summary>
        public bool IsEncounteredError { get; set; }
        /// <summary>
        /// Free-form text that this class never reads or fills; it stays null until assigned.
        /// </summary>
        public string ExtraInfo { get; set; }
    }
}
