using System;

namespace SystemData.Model
{
    /// <summary>
    /// 加速器游戏的一个文件: its address (stored encrypted), cloud-disk share R1, order and task.
    /// </summary>
    [Serializable]
    public class GameInfoDetail
    {
        public int GameId { get; set; }
        /// <summary>
        /// 下载任务句柄, 0 when no task was created.
        /// </summary>
        public int HTask { get; set; }
        public string DownloadUrl { get; set; }
        public string R1 { get; set; }
        public int Sequence { get; set; }
        public bool IsDownloadCompleted { get; set; }
        public double Percent { get; set; }
    }
}
