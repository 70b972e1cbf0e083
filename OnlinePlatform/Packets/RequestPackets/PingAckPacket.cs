/*
 * Builds the reply to a ping. It carries a source user id, a destination user id and a tick count
 * as three integers. InitData(int,int,int) stores them and DoPack appends them in that order.
 * DoAfterPack fills in the header size and CRC32 checksums and puts the header in front, and
 * DoEncrypt encrypts the body behind it. The body layout is the same as PingPacket's; only the
 * action code in the header differs.
 */
using OnlinePlatform.Models;
using OnlinePlatform.Utils;
using System.Collections.Generic;
using System.Linq;

namespace OnlinePlatform.Packets.RequestPackets
{
    public class PingAckPacket : BaseRequestPacket
    {
        List<byte> PingAckPacketData;

        TcpPacketHeader Header;

        int SrcUserID;
        int DestUserID;
        int TickCount;

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void InitHeader()
        {
            // The action code marks this message as the ping result rather than a new ping.
            Header = new TcpPacketHeader
            {
                ActionCode = (int)ActionCode.HANDLER_CODE_PING_RESULT,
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
            // The append order is source, destination, tick count. For example, if IntToBytes
            // gives four bytes per int, the body is 12 bytes and DataSize becomes 12.
            PingAckPacketData.AddRange(PacketHelper.IntToBytes(SrcUserID));
            PingAckPacketData.AddRange(PacketHelper.IntToBytes(DestUserID));
            PingAckPacketData.AddRange(PacketHelper.IntToBytes(TickCount));
        }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void DoAfterPack()
        {
            Header.DataSize = PingAckPacketData.Count;
            // Serialized once without checksums, only as input for HeaderSum.
            var tempHeaderBuf = PacketHelper.StructToBytes(Header);
            Header.CheckSumObj = new CheckSum
            {
                HeaderSum = CRC32.GetCRC32(tempHeaderBuf.Take(PacketHelper.GetStructSize(typeof(TcpPacketHeader)) - PacketHelper.GetStructSize(typeof(CheckSum))).ToArray()),
                DataSum = CRC32.GetCRC32(PingAckPacketData.ToArray()),
            };
            // The final header bytes, now holding the checksums, are placed before the body.
            tempHeaderBuf = PacketHelper.StructToBytes(Header);
            PingAckPacketData.InsertRange(0, tempHeaderBuf);
        }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void DoEncrypt()
        {
            var structSize = PacketHelper.GetStructSize(typeof(TcpPacketHeader));
            // The bytes after the header are the three packed ints; only these are encrypted.
            var encryptBuf = PingAckPacketData.Skip(structSize).ToArray();
            encryptBuf = PacketHelper.Encrypt(encryptBuf);
            // A new list is created here, so the list GetData returned before this call is no
            // longer the packet buffer.
            PingAckPacketData = PingAckPacketData.Take(structSize).ToList();
            PingAckPacketData.AddRange(encryptBuf);
        }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public List<byte> GetData()
        {
            return PingAckPacketData;
        }

        public PingAckPacket()
        {
            InitHeader();
            PingAckPacketData = new List<byte>();
        }
    }
}
