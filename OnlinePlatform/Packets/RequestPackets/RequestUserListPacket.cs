/*
 * Builds the request for a room's user list. Its body is the room id as a single integer.
 * InitData(int) stores the id, DoPack appends it, DoAfterPack sets the size and the CRC32
 * checksums and puts the header in front, and DoEncrypt encrypts the body behind the header. The
 * layout matches EnterRoomPacket; only the header's action code differs, and this class exposes no
 * copy of its sequence number.
 */
using OnlinePlatform.Models;
using OnlinePlatform.Utils;
using System.Collections.Generic;
using System.Linq;

namespace OnlinePlatform.Packets.RequestPackets
{
    public class RequestUserListPacket : BaseRequestPacket
    {
        List<byte> RequestUserListPacketData;

        TcpPacketHeader Header;

        int RoomId;

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void InitHeader()
        {
            Header = new TcpPacketHeader
            {
                ActionCode = (int)ActionCode.HANDLER_CODE_SYN_USER_LIST_ONLINE,
                SeqNumber = SeqAllocator.Seq,
                DataSize = 0,
            };
        }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void InitData()
        { }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void InitData(int roomId)
        {
            RoomId = roomId;
        }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void DoPack()
        {
            // The only body field. For example, if IntToBytes gives four bytes, DataSize becomes
            // 4.
            RequestUserListPacketData.AddRange(PacketHelper.IntToBytes(RoomId));
        }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void DoAfterPack()
        {
            Header.DataSize = RequestUserListPacketData.Count;
            var tempHeaderBuf = PacketHelper.StructToBytes(Header);
            // The header checksum covers the leading header bytes, up to where the CheckSum-sized
            // tail begins. DataSum covers the packed room id before encryption.
            Header.CheckSumObj = new CheckSum
            {
                HeaderSum = CRC32.GetCRC32(tempHeaderBuf.Take(PacketHelper.GetStructSize(typeof(TcpPacketHeader)) - PacketHelper.GetStructSize(typeof(CheckSum))).ToArray()),
                DataSum = CRC32.GetCRC32(RequestUserListPacketData.ToArray()),
            };
            tempHeaderBuf = PacketHelper.StructToBytes(Header);
            // The checksummed header is placed at offset 0 of the buffer.
            RequestUserListPacketData.InsertRange(0, tempHeaderBuf);
        }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void DoEncrypt()
        {
            var structSize = PacketHelper.GetStructSize(typeof(TcpPacketHeader));
            // Everything after the header, here only the room id bytes, is encrypted.
            var encryptBuf = RequestUserListPacketData.Skip(structSize).ToArray();
            encryptBuf = PacketHelper.Encrypt(encryptBuf);
            RequestUserListPacketData = RequestUserListPacketData.Take(structSize).ToList();
            RequestUserListPacketData.AddRange(encryptBuf);
        }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public List<byte> GetData()
        {
            // Returns the live buffer. It holds the complete message only after DoPack,
            // DoAfterPack and DoEncrypt have run in order.
            return RequestUserListPacketData;
        }

        public RequestUserListPacket()
        {
            InitHeader();
            RequestUserListPacketData = new List<byte>();
        }
    }
}
