/*
 * Parses the notice that ends connection authentication. DoUnpack reads fields in fixed order with
 * a running offset: the result code, a length-prefixed message, a variable-size BattleUserInfo, a
 * length-prefixed game code and a reconnect flag. The properties only expose what DoUnpack stored.
 */
namespace OnlinePlatform.Packets.ResponsePackets
{
    using OnlinePlatform.Models;
    using OnlinePlatform.Utils;
    using System;
    using System.Linq;

    /// <summary>
    /// 连接鉴权结束通知
    /// </summary>
    public class AuthEndNotifyPacket : BaseResponsePacket
    {
        /// <summary>
        /// 执行是否成功，0表示成功，非0请按照具体错误码处理
        /// </summary>
        private int m_ResultCode;
        /// <summary>
        /// 错误码的文字描述
        /// </summary>
        private string m_ResultMsg;
        /// <summary>
        /// 个人信息结构体
        /// </summary>
        private BattleUserInfo m_SelfInfo;
        /// <summary>
        /// 是否是重新连接
        /// </summary>
        private bool m_IsReConnect;
        /// <summary>
        /// 测试专用,获取游戏编码,填充特定游戏的特殊数据
        /// </summary>
        private string m_ExpandGameIDStr;

        /// <summary>
        /// 执行是否成功，0表示成功，非0请按照具体错误码处理
        /// </summary>
        public int ResultCode
        {
            get
            {
                return m_ResultCode;
            }

            set
            {
                m_ResultCode = value;
            }
        }
        /// <summary>
        /// 错误码的文字描述
        /// </summary>
        public string ResultMsg
        {
            get
            {
                return m_ResultMsg;
            }

            set
            {
                m_ResultMsg = value;
            }
        }
        /// <summary>
        /// 个人信息结构体
        /// </summary>
        public BattleUserInfo SelfInfo
        {
            get
            {
                return m_SelfInfo;
            }

            set
            {
                m_SelfInfo = value;
            }
        }
        /// <summary>
        /// 是否是重新连接
        /// </summary>
        public bool IsReConnect
        {
            get
            {
                return m_IsReConnect;
            }

            set
            {
                m_IsReConnect = value;
            }
        }
        /// <summary>
        /// 测试专用,获取游戏编码,填充特定游戏的特殊数据
        /// </summary>
        public string ExpandGameIDStr
        {
            get
            {
                return m_ExpandGameIDStr;
            }

            set
            {
                m_ExpandGameIDStr = value;
            }
        }

        /// <summary>
        /// 工作流程-2步-数据解包
        /// </summary>
        /// <param name="data">数据字节集合</param>
        public void DoUnpack(byte[] data)
        {
            // Offset into data; every read advances it by the bytes it consumed, so each field
            // depends on all earlier ones being read correctly.
            int pos = 0;

            // 执行是否成功，0表示成功，非0请按照具体错误码处理
            this.ResultCode = PacketHelper.BytesToInt(data.ReadData(pos, 4));
            // The result code takes 4 bytes; a 2-byte length for the message follows.
            pos += 4;
            short resultMsgLength = PacketHelper.BytesToShort(data.ReadData(pos, 2));
            pos += 2;
            // 错误码的文字描述
            this.ResultMsg = PacketHelper.BytesToString(data.ReadData(pos, resultMsgLength));
            // With a message length of 5, the message covers bytes 6–10 and SelfInfo starts at
            // byte 11.
            pos += resultMsgLength;

            // 个人信息结构体
            Tuple<BattleUserInfo, int> selfInfoTemp = PacketHelper.ReadBattleUserInfoStruct(data.Skip(pos).ToArray());
            this.SelfInfo = selfInfoTemp.Item1;
            // Item2 is the byte count the helper consumed, because BattleUserInfo has no fixed
            // size here.
            pos += selfInfoTemp.Item2;

            // 测试专用,获取游戏编码,填充特定游戏的特殊数据
            resultMsgLength = PacketHelper.BytesToShort(data.ReadData(pos, 2));
            // The same short variable now holds the length of the game code string.
            pos += 2;
            // 游戏编码
            this.ExpandGameIDStr = PacketHelper.BytesToString(data.ReadData(pos, resultMsgLength));
            pos += resultMsgLength;

            // 是否是重新连接
            this.IsReConnect = PacketHelper.BytesToBool(data.ReadData(pos, 1));
            // The flag is the last field; the final offset is not used afterwards.
            pos += 1;
        }
    }
}
