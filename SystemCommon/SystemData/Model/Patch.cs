using System;

namespace SystemData.Model
{
    /// <summary>
    /// 游戏补丁: downloaded as PP2014.rar into the game's folder (Path).
    /// </summary>
    [Serializable]
    public class Patch
    {
        public string Name { get; set; }
        /// <summary>
        /// 所属游戏 (its folder name)
        /// </summary>
        public string GameName { get; set; }
        public string Md5 { get; set; }
        public string Size { get; set; }
        public string Url { get; set; }
        public string Path { get; set; }
        /// <summary>
        /// 下载任务句柄
        /// </summary>
        public int HTask { get; set; }
        /// <summary>
        /// 是否已解压安装
        /// </summary>
        public bool IsCompleted { get; set; }
    }
}
