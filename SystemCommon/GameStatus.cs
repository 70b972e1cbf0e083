namespace SystemCommon
{
    /// <summary>
    /// 联网游戏状态: the texts shown under a game of the online list (text, so a player count can be put before 人在玩).
    /// </summary>
    public static class GameStatus
    {
        public const string 在线 = "在线";
        public const string 异常 = "异常";
        public const string 离线 = "离线";
        public const string 人在玩 = "人在玩";
    }
}
