/*
 * Parses a room list notice, where the whole body is one RoomInfo read by the helper from offset
 * 0.
 */
namespace OnlinePlatform.Packets.ResponsePackets
{
    using OnlinePlatform.Models;
    using OnlinePlatform.Utils;
    using System;

    /// <summary>
    /// 房间列表信息通知包
    /// </summary>
    public class RoomListNotifyPacket : BaseResponsePacket
    {
        /// <summary>
        /// 房间信息
        /// </summary>
        private RoomInfo roomInfo;

        /// <summary>
        /// 房间信息
        /// </summary>
        public RoomInfo RoomInfoObj
        {
            get
            {
                return this.roomInfo;
            }

            set
            {
                this.roomInfo = value;
            }
        }

        /// <summary>
        /// 工作流程-2步-数据解包
        /// </summary>
        /// <param name="data">数据字节集合</param>
        public void DoUnpack(byte[] data)
        {
            // 房间信息
            Tuple<RoomInfo, int> roomInfo = PacketHelper.ReadRoomInfoStruct(data);
            // Only the RoomInfo is stored; its consumed byte count is dropped because no field
            // follows.
            this.RoomInfoObj = roomInfo.Item1;
        }
    }
}
