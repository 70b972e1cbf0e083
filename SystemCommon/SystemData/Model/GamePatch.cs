/*
 * A game's patch record; GameDAL finds it by GameId and removes it with its game.
 */
using System;

namespace SystemData.Model
{
    /// <summary>
    /// 游戏补丁的存储记录 (GameDAL).
    /// </summary>
    [Serializable]
    public class GamePatch
    {
        public int GameId { get; set; }
        public string Md5 { get; set; }
        public string Path { get; set; }
        public string Url { get; set; }
    }
}
