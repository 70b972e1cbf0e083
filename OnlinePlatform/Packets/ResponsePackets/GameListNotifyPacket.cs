/*
 * Parses a game list notice, where the whole body is one GameInfo read from offset 0 by the
 * helper.
 */
namespace OnlinePlatform.Packets.ResponsePackets
{
    using OnlinePlatform.Models;
    using OnlinePlatform.Utils;
    using System;

    /// <summary>
    /// 游戏列表信息通知包
    /// </summary>
    public class GameListNotifyPacket : BaseResponsePacket
    {
        /// <summary>
        /// 游戏信息
        /// </summary>
        private GameInfo gameInfo;

        /// <summary>
        /// 游戏信息
        /// </summary>
        public GameInfo GameInfoObj
        {
            get
            {
                return this.gameInfo;
            }

            set
            {
                this.gameInfo = value;
            }
        }

        /// <summary>
        /// 工作流程-2步-数据解包
        /// </summary>
        /// <param name="data">数据字节集合</param>
        public void DoUnpack(byte[] data)
        {
            // 游戏信息
            Tuple<GameInfo, int> gameInfo = PacketHelper.ReadGameInfoStruct(data);
            // Only the parsed GameInfo is kept; the consumed length (Item2) is ignored because
            // nothing follows it.
            this.GameInfoObj = gameInfo.Item1;
        }
    }
}
