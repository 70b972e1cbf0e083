/*
 * What the client knows of the community server: the games with their rooms from the login lists,
 * and the room the user is in, its game and its users. The receive thread replaces a list rather
 * than changing it, so a list a caller holds stays as it was.
 */
using OnlinePlatform.Models;
using System.Collections.Generic;

namespace OnlinePlatform
{
    public class CacheCenter
    {
        /// <summary>
        /// 游戏列表, 每个游戏带其房间列表
        /// </summary>
        public List<GameInfo> GameInfoList = new List<GameInfo>();

        /// <summary>
        /// 当前房间所属游戏
        /// </summary>
        public GameInfo CurGameInfo;

        /// <summary>
        /// 当前房间
        /// </summary>
        public RoomInfo CurRoomInfo;

        /// <summary>
        /// 当前房间的用户列表
        /// </summary>
        public List<BattleUserInfo> CurRoomInfoUserList = new List<BattleUserInfo>();
    }
}
