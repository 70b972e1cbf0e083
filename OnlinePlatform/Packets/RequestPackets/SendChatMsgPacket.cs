/*
 * Builds the outgoing chat-message request as one byte list. The constructor creates a header with
 * action code AcLgChatNotify and the current SeqAllocator.Seq, and an empty buffer. InitData(msgInfo) stores
 * the message. DoPack appends the body fields, DoAfterPack sets the size, computes both checksums
 * and puts the header in front, and DoEncrypt encrypts everything after the header. The steps must
 * run in exactly that order, since each one relies on the buffer state the previous one left, and
 * GetData then returns the finished bytes.
 */
namespace OnlinePlatform.Packets.RequestPackets
{
    using OnlinePlatform.Models;
    using OnlinePlatform.Utils;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// 发送聊天消息数据包
    /// </summary>
    public class SendChatMsgPacket : BaseRequestPacket
    {
        /// <summary>
        /// 数据包字节数据
        /// </summary>
        private List<byte> SendChatMsgPacketData;
        /// <summary>
        /// 头对象
        /// </summary>
        private TcpPacketHeader Header;
        /// <summary>
        /// 聊天对象
        /// </summary>
        private ChatMsgInfo MsgInfo;
        /// <summary>
        /// 初始化Header
        /// </summary>
        public void InitHeader()
        {
            // 初始化包头
            this.Header = new TcpPacketHeader
            {
                ActionCode = (int)ActionFlag.AcLgChatNotify,
                SeqNumber = SeqAllocator.Seq,
            };

            // The size stays 0 until DoAfterPack replaces it with the real body length.
            this.Header.DataSize = 0;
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
        /// <param name="msgInfo">聊天消息实体</param> 
        public void InitData(ChatMsgInfo msgInfo)
        {
            // Must run before DoPack; the parameterless InitData leaves MsgInfo unset, so DoPack
            // would fail on the first field access.
            this.MsgInfo = msgInfo;
        }

        /// <summary>
        /// 工作流程-3步-数据打包
        /// </summary>
        public void DoPack()
        {
            // 消息发送者UserID
            this.SendChatMsgPacketData.AddRange(PacketHelper.IntToBytes(this.MsgInfo.FromID));
            // 消息接收者UserID
            this.SendChatMsgPacketData.AddRange(PacketHelper.IntToBytes(this.MsgInfo.ToID));
            // FromName
            this.SendChatMsgPacketData.AddRange(PacketHelper.StringToBytes(this.MsgInfo.FromName));
            // ToName
            this.SendChatMsgPacketData.AddRange(PacketHelper.StringToBytes(this.MsgInfo.ToName));
            // 消息正文
            this.SendChatMsgPacketData.AddRange(PacketHelper.StringToBytes(this.MsgInfo.Msg));
            // 消息是否私聊
            this.SendChatMsgPacketData.AddRange(PacketHelper.BoolToBytes(this.MsgInfo.IsPrivate));
            // 文本样式-字体名称
            this.SendChatMsgPacketData.AddRange(PacketHelper.StringToBytes(this.MsgInfo.FontStyle.Name));
            // 文本样式-字体颜色
            this.SendChatMsgPacketData.AddRange(PacketHelper.IntToBytes(this.MsgInfo.FontStyle.Color));
            // 文本样式-字体大小
            this.SendChatMsgPacketData.Add(this.MsgInfo.FontStyle.Size);
            // 文本样式-是否粗体
            this.SendChatMsgPacketData.Add(this.MsgInfo.FontStyle.Bold);
            // 文本样式-是否斜体
            this.SendChatMsgPacketData.Add(this.MsgInfo.FontStyle.Italic);
            // 文本样式-是否下划线
            this.SendChatMsgPacketData.Add(this.MsgInfo.FontStyle.Underline);
            // 文本样式-是否删除线
            this.SendChatMsgPacketData.Add(this.MsgInfo.FontStyle.Strikeout);
        }

        /// <summary>
        /// 工作流程-4步-DoAfterPack
        /// </summary>
        public void DoAfterPack()
        {
            // The buffer still holds only the body here, so Count is the body length; it must be
            // stored before the header is serialized so that HeaderSum covers it.
            this.Header.DataSize = this.SendChatMsgPacketData.Count;

            // 达到headerSum的byte数组
            byte[] headerSumBytes = PacketHelper.StructToBytes(this.Header);

            // HeaderSum hashes the header bytes minus a CheckSum-sized tail, which assumes
            // CheckSum is the last member of TcpPacketHeader; a 24-byte header with an 8-byte
            // CheckSum would hash bytes 0–15. DataSum is taken over the plain body, before
            // DoEncrypt.
            this.Header.CheckSumObj = new CheckSum
            {
                HeaderSum = CRC32.GetCRC32(headerSumBytes.Take(PacketHelper.GetStructSize(typeof(TcpPacketHeader)) - PacketHelper.GetStructSize(typeof(CheckSum))).ToArray()),
                DataSum = CRC32.GetCRC32(this.SendChatMsgPacketData.ToArray())
            };

            // 将Header数据写入
            headerSumBytes = PacketHelper.StructToBytes(this.Header);

            // SendChatMsgPacketData里面最开始是不带Header的，现在插入Header
            this.SendChatMsgPacketData.InsertRange(0, headerSumBytes);
        }

        /// <summary>
        /// 工作流程-5步-数据加密
        /// </summary>
        public void DoEncrypt()
        {
            // 不加密Header,所以需要跳过头部
            int headerLength = PacketHelper.GetStructSize(typeof(TcpPacketHeader));
            // Assumes DoAfterPack already put the header in front; otherwise the first
            // header-length bytes of the body would be left unencrypted.
            byte[] data = this.SendChatMsgPacketData.Skip(headerLength).ToArray();

            // 数据体加密
            data = PacketHelper.Encrypt(data);

            // 将加密后的数据写回内容   加上Header部分
            this.SendChatMsgPacketData = this.SendChatMsgPacketData.Take(headerLength).ToList();
            // The result is a plain header followed by the encrypted body; the field now points to
            // a new list, so a list taken earlier from GetData no longer matches it.
            this.SendChatMsgPacketData.AddRange(data);
        }

        /// <summary>
        /// 获取请求内容
        /// </summary>
        /// <returns>数据字节集合</returns>
        public List<byte> GetData()
        {
            // Returns the field itself, not a copy, so changes made by the caller reach the
            // packet.
            return this.SendChatMsgPacketData;
        }

        /// <summary>
        /// 初始化实例
        /// </summary>
        public SendChatMsgPacket()
        {
            // The sequence number is read once, when the object is built, not when it is sent.
            this.InitHeader();

            // DoPack only appends, so calling it twice would repeat every field.
            this.SendChatMsgPacketData = new List<byte>();
        }

    }
}
