/*
 * Parses the reply to entering a room. DoUnpack reads a BaseAck, a 4-byte room id, a
 * BattleUserInfo and a length-prefixed game session id in that order, advancing one offset. The
 * BaseAck and the BattleUserInfo report how many bytes they used, so the later fields can be
 * found.
 */
namespace OnlinePlatform.Packets.ResponsePackets
{
    using OnlinePlatform.Models;
    using OnlinePlatform.Utils;
    using System;
    using System.Linq;

    /// <summary>
    /// 进入Room响应
    /// </summary>
    public class EnterRoomAckPacket : BaseResponsePacket
    {
        /// <summary>
        /// BaseAck结构体
        /// </summary>
        private BaseAck baseAck;
        /// <summary>
        /// 房间ID
        /// </summary>
        private int roomID;
        /// <summary>
        /// 个人信息
        /// </summary>
        private BattleUserInfo userInfo;
        /// <summary>
        /// 游戏SessionID,即选择进入游戏之后开启游戏分配唯一的ID,用来区别一局游戏与另一局游戏
        /// </summary>
        private string gameSesID;

        /// <summary>
        /// BaseAck结构体
        /// </summary>
        public BaseAck BaseAckObj
        {
            get
            {
                return this.baseAck;
            }

            set
            {
                this.baseAck = value;
            }
        }
        /// <summary>
        /// 房间ID
        /// </summary>
        public int RoomID
        {
            get
            {
                return this.roomID;
            }

            set
            {
                this.roomID = value;
            }
        }
        /// <summary>
        /// 个人信息
        /// </summary>
        public BattleUserInfo UserInfo
        {
            get
            {
                return this.userInfo;
            }

            set
            {
                this.userInfo = value;
            }
        }
        /// <summary>
        /// 游戏SessionID,即选择进入游戏之后开启游戏分配唯一的ID,用来区别一局游戏与另一局游戏
        /// </summary>
        public string GameSesID
        {
            get
            {
                return this.gameSesID;
            }

            set
            {
                this.gameSesID = value;
            }
        }

        /// <summary>
        /// 工作流程-2步-数据解包
        /// </summary>
        /// <param name="data">数据字节集合</param>
        public void DoUnpack(byte[] data)
        {
            // A running offset into data; a wrong count from any step would misread every later
            // field.
            int pos = 0;

            // BaseAck结构体
            Tuple<BaseAck, int> baseAck = PacketHelper.ReadBaseAckStruct(data.Skip(pos).ToArray());
            // The helper gets a copy of the remaining bytes and returns the parsed value together
            // with its consumed length.
            this.BaseAckObj = baseAck.Item1;
            // The room id starts right after however many bytes BaseAck used.
            pos += baseAck.Item2;

            // 房间ID
            this.RoomID = PacketHelper.BytesToInt(data.ReadData(pos, 4));
            // The room id is a fixed 4 bytes.
            pos = pos + 4;

            // 个人信息结构体
            Tuple<BattleUserInfo, int> battleUserInfoTemp = PacketHelper.ReadBattleUserInfoStruct(data.Skip(pos).ToArray());
            // The user info is parsed from a fresh copy starting at the current offset.
            this.UserInfo = battleUserInfoTemp.Item1;
            // Item2 moves the offset past the variable-size user info to the session id length.
            pos += battleUserInfoTemp.Item2;

            // 游戏SessionID,即选择进入游戏之后开启游戏分配唯一的ID,用来区别一局游戏与另一局游戏
            short gameSesIDLength = PacketHelper.BytesToShort(data.ReadData(pos, 2));
            // A 2-byte length precedes the string; a length of 0 gives an empty session id.
            pos += 2;
            // Reads exactly the prefixed number of bytes.
            this.GameSesID = PacketHelper.BytesToString(data.ReadData(pos, gameSesIDLength));
            // The session id is the last field.
            pos += gameSesIDLength;
        }
    }
}
