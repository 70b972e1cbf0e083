/*
 * Builds the request that reports one user's fight state, with action code AcLgFightStateNotify. It follows the
 * same order as the chat request: the constructor sets the header and an empty buffer, and
 * InitData(userId, fightState) stores the values. DoPack appends the id and the flag, DoAfterPack
 * fills in the size and the CRC32 checksums and puts the header in front, and DoEncrypt encrypts
 * only the body. SeqVal exposes the sequence number the header was given.
 */
using OnlinePlatform.Models;
using System.Collections.Generic;
using System.Linq;

using OnlinePlatform.Utils;

namespace OnlinePlatform.Packets.RequestPackets
{
    /// <summary>
    /// 发送用户战斗状态数据包
    /// </summary>
    class SendUserFightStatePacket : BaseRequestPacket
    {
        /// <summary>
        /// 数据包字节数据
        /// </summary>
        private List<byte> SendUserFightStatePacketData;
        /// <summary>
        /// 头对象
        /// </summary>
        private TcpPacketHeader Header;
        /// <summary>
        /// 用户ID
        /// </summary>
        private int UserId;
        /// <summary>
        /// 战斗状态
        /// </summary>
        private bool FightState;

        /// <summary>
        /// Copied from the header in InitHeader, so it is valid from construction on and lets
        /// callers match a reply to this request.
        /// </summary>
        public int SeqVal;
        /// <summary>
        /// 初始化Header
        /// </summary>
        public void InitHeader()
        {
            // 初始化包头
            this.Header = new TcpPacketHeader
            {
                ActionCode = (int)ActionFlag.AcLgFightStateNotify,
                SeqNumber = SeqAllocator.Seq,
            };

            // Stays 0 until DoAfterPack stores the body length.
            this.Header.DataSize = 0;

            // Taken after the header is built, so it always equals Header.SeqNumber.
            this.SeqVal = this.Header.SeqNumber;
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        public void InitData()
        {
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="userId">用户id</param> 
        /// <param name="fightState">战斗状态</param>
        public void InitData(int userId, bool fightState)
        {
            // Must be called before DoPack; with the parameterless InitData, the id and the state
            // stay 0 and false.
            this.UserId = userId;
            this.FightState = fightState;
        }

        /// <summary>
        /// 工作流程-3步-数据打包
        /// </summary>
        public void DoPack()
        {
            // 用户UserID
            this.SendUserFightStatePacketData.AddRange(PacketHelper.IntToBytes(this.UserId));
            // 玩家战斗状态
            this.SendUserFightStatePacketData.AddRange(PacketHelper.BoolToBytes(this.FightState));
  
        }

        /// <summary>
        /// 工作流程-4步-DoAfterPack
        /// </summary>
        public void DoAfterPack()
        {
            // Counted before the header is inserted, so it covers only the int id and the bool
            // bytes.
            this.Header.DataSize = this.SendUserFightStatePacketData.Count;

            // 达到headerSum的byte数组
            byte[] headerSumBytes = PacketHelper.StructToBytes(this.Header);

            // HeaderSum covers the header without its trailing CheckSum-sized part; DataSum covers
            // the unencrypted body.
            this.Header.CheckSumObj = new CheckSum
            {
                HeaderSum = CRC32.GetCRC32(headerSumBytes.Take(PacketHelper.GetStructSize(typeof(TcpPacketHeader)) - PacketHelper.GetStructSize(typeof(CheckSum))).ToArray()),
                DataSum = CRC32.GetCRC32(this.SendUserFightStatePacketData.ToArray())
            };

            // 将Header数据写入
            headerSumBytes = PacketHelper.StructToBytes(this.Header);

            // SendUserFightStatePacketData里面最开始是不带Header的，现在插入Header
            this.SendUserFightStatePacketData.InsertRange(0, headerSumBytes);
        }

        /// <summary>
        /// 工作流程-5步-数据加密
        /// </summary>
        public void DoEncrypt()
        {
            // 不加密Header,所以需要跳过头部
            int headerLength = PacketHelper.GetStructSize(typeof(TcpPacketHeader));
            // Skips exactly one header length, so DoAfterPack must already have inserted the
            // header.
            byte[] data = this.SendUserFightStatePacketData.Skip(headerLength).ToArray();

            // 数据体加密
            data = PacketHelper.Encrypt(data);

            // 将加密后的数据写回内容   加上Header部分
            this.SendUserFightStatePacketData = this.SendUserFightStatePacketData.Take(headerLength).ToList();
            // The plain header is followed by the encrypted body, in a new list object.
            this.SendUserFightStatePacketData.AddRange(data);
        }

        /// <summary>
        /// 获取请求内容
        /// </summary>
        /// <returns>数据字节集合</returns>
        public List<byte> GetData()
        {
            // Returns the live list; callers should not change it.
            return this.SendUserFightStatePacketData;
        }

        /// <summary>
        /// 初始化实例
        /// </summary>
        public SendUserFightStatePacket()
        {
            // Each instance fixes its sequence number at construction.
            this.InitHeader();

            // DoPack appends to this buffer, so it must be called only once.
            this.SendUserFightStatePacketData = new List<byte>();
        }

    }
}
