using System;
using System.Linq;
using System.Text;
using OnlinePlatform.Models;
using OnlinePlatform.Packets;
using OnlinePlatform.Packets.RequestPackets;
using OnlinePlatform.Packets.ResponsePackets;
using OnlinePlatform.Utils;
using Xunit;

namespace Games.Tests
{
    public class OnlinePlatformTests
    {
        static readonly int HeaderSize = PacketHelper.GetStructSize(typeof(TcpPacketHeader));

        static OnlinePlatformTests()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>Runs a request packet's build steps and returns the bytes that go on the wire.</summary>
        static byte[] Wire(BaseRequestPacket packet)
        {
            packet.DoPack();
            packet.DoAfterPack();
            packet.DoEncrypt();
            return packet.GetData().ToArray();
        }

        [Fact]
        public void ChatRequestIsReadBackByChatNotify()
        {
            var sent = new ChatMsgInfo
            {
                FromID = 7, ToID = 0, FromName = "玩家一", ToName = "", Msg = "你好, GG!", IsPrivate = true,
                FontStyle = new ChatFontStyle { Name = "宋体", Color = 0xFF00, Size = 12, Bold = 1, Italic = 0, Underline = 1, Strikeout = 0 }
            };
            var packet = new SendChatMsgPacket();
            packet.InitData(sent);
            var wire = Wire(packet);

            var header = (TcpPacketHeader)PacketHelper.BytesToStruct(wire, typeof(TcpPacketHeader));
            Assert.Equal((int)ActionFlag.AcLgChatNotify, header.ActionCode);
            Assert.Equal(wire.Length - HeaderSize, header.DataSize);
            var body = PacketHelper.Decrypt(wire.ReadData(HeaderSize, header.DataSize));
            Assert.Equal(header.CheckSumObj.DataSum, CRC32.GetCRC32(body));

            var notify = new ChatNotifyPacket();
            notify.DoUnpack(body);
            var got = notify.ChatMsgInfoObj;
            Assert.Equal((sent.FromID, sent.ToID, sent.FromName, sent.ToName, sent.Msg, sent.IsPrivate),
                (got.FromID, got.ToID, got.FromName, got.ToName, got.Msg, got.IsPrivate));
            Assert.Equal((sent.FontStyle.Name, sent.FontStyle.Color, sent.FontStyle.Size, sent.FontStyle.Bold, sent.FontStyle.Italic, sent.FontStyle.Underline, sent.FontStyle.Strikeout),
                (got.FontStyle.Name, got.FontStyle.Color, got.FontStyle.Size, got.FontStyle.Bold, got.FontStyle.Italic, got.FontStyle.Underline, got.FontStyle.Strikeout));
        }

        [Theory]
        [InlineData(new byte[] { 1, 2, 3, 4 })]
        [InlineData(new byte[] { 200, 17, 90, 3, 255 })]
        public void CipherRoundTripsOddAndEvenLengths(byte[] plain)
        {
            var data = (byte[])plain.Clone();
            PacketHelper.Encrypt(data);
            Assert.NotEqual(plain, data);
            Assert.Equal(plain, PacketHelper.Decrypt(data));
        }

        [Fact]
        public void HeaderSumNoLongerFitsChangedHeader()
        {
            var packet = new EnterRoomPacket();
            packet.InitData(42);
            var wire = Wire(packet);
            var header = (TcpPacketHeader)PacketHelper.BytesToStruct(wire, typeof(TcpPacketHeader));
            int covered = HeaderSize - PacketHelper.GetStructSize(typeof(CheckSum));
            Assert.Equal(header.CheckSumObj.HeaderSum, CRC32.GetCRC32(wire.ReadData(0, covered)));

            wire[8]++; // DataSize
            Assert.NotEqual(header.CheckSumObj.HeaderSum, CRC32.GetCRC32(wire.ReadData(0, covered)));
        }
    }
}
