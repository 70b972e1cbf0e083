/*
 * Parses an incoming chat notice; the whole body is one ChatMsgInfo, which the helper reads from
 * offset 0.
 */
namespace OnlinePlatform.Packets.ResponsePackets
{
    using OnlinePlatform.Models;
    using OnlinePlatform.Utils;
    using System;
    using System.Linq;

    /// <summary>
    /// 聊天信息通知
    /// </summary>
    public class ChatNotifyPacket : BaseResponsePacket
    {
        /// <summary>
        /// 聊天对象
        /// </summary>
        private ChatMsgInfo chatMsgInfo;

        /// <summary>
        /// 聊天对象 属性
        /// </summary>
        public ChatMsgInfo ChatMsgInfoObj
        {
            get
            {
                return this.chatMsgInfo;
            }

            set
            {
                this.chatMsgInfo = value;
            }
        }

        /// <summary>
        /// 工作流程-2步-数据解包
        /// </summary>
        /// <param name="data">数据字节集合</param>
        public void DoUnpack(byte[] data)
        {
            // The offset starts at 0 and is advanced only to mirror the other parsers; nothing is
            // read after the message.
            int pos = 0;

            // 聊天信息
            Tuple<ChatMsgInfo, int> chatMsgInfo = PacketHelper.ReadChatMsgInfoStruct(data.Skip(pos).ToArray());
            // Only the parsed message is kept.
            this.ChatMsgInfoObj = chatMsgInfo.Item1;
            // The consumed count does not feed any later read.
            pos += chatMsgInfo.Item2;
        }
    }
}
