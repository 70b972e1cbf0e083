/*
 * Parses a ping notice laid out exactly like the ping reply: source user id, destination user id
 * and tick count, each 4 bytes, 12 bytes in all.
 */
namespace OnlinePlatform.Packets.ResponsePackets
{
    using OnlinePlatform.Utils;

    /// <summary>
    /// Ping通知
    /// </summary>
    public class PingNotifyPacket : BaseResponsePacket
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
            // The fields are read at fixed offsets 0, 4 and 8.
            int pos = 0;

            // 源消息发送者UserID
            this.SrcUserID = PacketHelper.BytesToInt(data.ReadData(pos, 4));
            // The destination id follows at byte 4.
            pos = pos + 4;

            // 消息接收者UserID
            this.DestUserID = PacketHelper.BytesToInt(data.ReadData(pos, 4));
            // The tick count is the third int, at byte 8.
            pos = pos + 4;
            // The tick count value is kept as received.
            this.TickCount = PacketHelper.BytesToInt(data.ReadData(pos, 4));
            // The offset reaches 12 and is not used afterwards.
            pos = pos + 4;
        }
    }
}
