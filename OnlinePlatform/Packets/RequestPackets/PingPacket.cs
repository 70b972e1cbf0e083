/*
 * Builds a ping request that carries a source user id, a destination user id and a tick count. The
 * constructor gives the header a sequence number, InitData stores the three values, and DoPack
 * serializes them. DoAfterPack records the body size and CRC32 checksums and puts the header in
 * front, and DoEncrypt encrypts the body. The steps must run in that order before GetData. The
 * body has the same layout PingAckPacket uses for its reply.
 */
using OnlinePlatform.Models;
using OnlinePlatform.Utils;
using System.Collections.Generic;
using System.Linq;

namespace OnlinePlatform.Packets.RequestPackets
{
    public class PingPacket : BaseRequestPacket
    {
        List<byte> PingPacketData;

        TcpPacketHeader Header;

        int SrcUserID;
        int DestUserID;
        int TickCount;

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void InitHeader()
        {
            Header = new TcpPacketHeader
            {
                ActionCode = (int)ActionCode.HANDLER_CODE_PING,
                SeqNumber = SeqAllocator.Seq,
                DataSize = 0,
            };
        }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void InitData()
        { }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void InitData(int srcUserID, int destUserID, int tickCount)
        {
            SrcUserID = srcUserID;
            DestUserID = destUserID;
            TickCount = tickCount;
        }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void DoPack()
        {
            // Source, destination, then tick count; the receiver reads them in this order.
            PingPacketData.AddRange(PacketHelper.IntToBytes(SrcUserID));
            PingPacketData.AddRange(PacketHelper.IntToBytes(DestUserID));
            PingPacketData.AddRange(PacketHelper.IntToBytes(TickCount));
        }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void DoAfterPack()
        {
            // Plain body length, recorded before the body is encrypted.
            Header.DataSize = PingPacketData.Count;
            var tempHeaderBuf = PacketHelper.StructToBytes(Header);
            // HeaderSum excludes the trailing CheckSum-sized bytes of the header. DataSum is
            // computed over the unencrypted ints.
            Header.CheckSumObj = new CheckSum
            {
                HeaderSum = CRC32.GetCRC32(tempHeaderBuf.Take(PacketHelper.GetStructSize(typeof(TcpPacketHeader)) - PacketHelper.GetStructSize(typeof(CheckSum))).ToArray()),
                DataSum = CRC32.GetCRC32(PingPacketData.ToArray()),
            };
            // The header is serialized again so that the checksums are part of the sent bytes.
            tempHeaderBuf = PacketHelper.StructToBytes(Header);
            PingPacketData.InsertRange(0, tempHeaderBuf);
        }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void DoEncrypt()
        {
            var structSize = PacketHelper.GetStructSize(typeof(TcpPacketHeader));
            // The header is skipped so that it stays readable and only the body is encrypted.
            var encryptBuf = PingPacketData.Skip(structSize).ToArray();
            encryptBuf = PacketHelper.Encrypt(encryptBuf);
            PingPacketData = PingPacketData.Take(structSize).ToList();
            PingPacketData.AddRange(encryptBuf);
        }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public List<byte> GetData()
        {
            // Returns the current buffer, not a copy.
            return PingPacketData;
        }

        public PingPacket()
        {
            InitHeader();
            PingPacketData = new List<byte>();
        }
    }
}
