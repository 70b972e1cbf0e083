/*
 * Parses a ping reply made of three consecutive 4-byte ints, 12 bytes in all: the source user id,
 * the destination user id and a tick count.
 */
namespace OnlinePlatform.Packets.ResponsePackets
{
    using OnlinePlatform.Utils;

    /// <summary>
    /// Ping应答
    /// </summary>
    public class PingAckNotifyPacket : BaseResponsePacket
    {
        /// <summary>
        /// 源消息发送者UserID
        /// </summary>
        private int srcUserID;
        /// <summary>
        /// 消息接收者UserID
        /// </summary>
        private int destUserID;
        /// <summary>
        /// TickCount
        /// </summary>
        private int tickCount;

        /// <summary>
        /// 源消息发送者UserID
        /// </summary>
        public int SrcUserID
        {
            get
            {
                return this.srcUserID;
            }

            set
            {
                this.srcUserID = value;
            }
        }
        /// <summary>
        /// 消息接收者UserID
        /// </summary>
        public int DestUserID
        {
            get
            {
                return this.destUserID;
            }

            set
            {
                this.destUserID = value;
            }
        }
        /// <summary>
        /// TickCount
        /// </summary>
        public int TickCount
        {
            get
            {
                return this.tickCount;
            }

            set
            {
                this.tickCount = value;
            }
        }

        /// <summary>
        /// 工作流程-2步-数据解包
        /// </summary>
        /// <param name="data">数据字节集合</param>
        public void DoUnpack(byte[] data)
        {
            // The fields are at fixed offsets 0, 4 and 8.
            int pos = 0;

            // 源消息发送者UserID
            this.SrcUserID = PacketHelper.BytesToInt(data.ReadData(pos, 4));
            // The next read starts at byte 4.
            pos = pos + 4;

            // 消息接收者UserID
            this.DestUserID = PacketHelper.BytesToInt(data.ReadData(pos, 4));
            // The tick count starts at byte 8.
            pos = pos + 4;
            // The tick count is stored exactly as received, with no conversion or check.
            this.TickCount = PacketHelper.BytesToInt(data.ReadData(pos, 4));
            // The offset ends at 12; no further field is read.
            pos = pos + 4;
        }
    }
}
