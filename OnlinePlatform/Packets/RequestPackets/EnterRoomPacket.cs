/*
 * Builds the encrypted request to enter a room, whose only body field is the room id. The
 * constructor gives the header a sequence number, InitData(int) stores the id, DoPack serializes
 * it, DoAfterPack sets the size and the CRC32 checksums and puts the header in front, and
 * DoEncrypt encrypts everything after the header. The steps must run in that order before GetData,
 * because each one works on the buffer the previous step left.
 */
using OnlinePlatform.Models;
using OnlinePlatform.Utils;
using System.Collections.Generic;
using System.Linq;

namespace OnlinePlatform.Packets.RequestPackets
{
    public class EnterRoomPacket : BaseRequestPacket
    {
        List<byte> EnterRoomPacketData;

        TcpPacketHeader Header;

        /// <summary>
        /// Copy of the header's sequence number, public so a caller can see which sequence this
        /// request was sent under.
        /// </summary>
        public int SeqVal;

        int RoomId;

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void InitHeader()
        {
            Header = new TcpPacketHeader
            {
                ActionCode = (int)ActionCode.HANDLER_CODE_ENTER_ROOM,
                SeqNumber = SeqAllocator.Seq,
                DataSize = 0,
            };
            SeqVal = Header.SeqNumber;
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
            EnterRoomPacketData.AddRange(PacketHelper.IntToBytes(RoomId));
        }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void DoAfterPack()
        {
            // DataSize is set to the plain body length before the first serialization, so
            // HeaderSum also covers it.
            Header.DataSize = EnterRoomPacketData.Count;
            var tempHeaderBuf = PacketHelper.StructToBytes(Header);
            // HeaderSum hashes the serialized header minus as many trailing bytes as a CheckSum
            // takes; for example, a 24-byte header with an 8-byte CheckSum hashes its first 16
            // bytes. DataSum hashes the body before it is encrypted.
            Header.CheckSumObj = new CheckSum
            {
                HeaderSum = CRC32.GetCRC32(tempHeaderBuf.Take(PacketHelper.GetStructSize(typeof(TcpPacketHeader)) - PacketHelper.GetStructSize(typeof(CheckSum))).ToArray()),
                DataSum = CRC32.GetCRC32(EnterRoomPacketData.ToArray()),
            };
            // Serialized a second time so the header that is sent carries the checksums.
            tempHeaderBuf = PacketHelper.StructToBytes(Header);
            EnterRoomPacketData.InsertRange(0, tempHeaderBuf);
        }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void DoEncrypt()
        {
            var structSize = PacketHelper.GetStructSize(typeof(TcpPacketHeader));
            var encryptBuf = EnterRoomPacketData.Skip(structSize).ToArray();
            encryptBuf = PacketHelper.Encrypt(encryptBuf);
            // Only the header bytes stay unencrypted; the body is swapped for its encrypted form.
            EnterRoomPacketData = EnterRoomPacketData.Take(structSize).ToList();
            EnterRoomPacketData.AddRange(encryptBuf);
        }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public List<byte> GetData()
        {
            return EnterRoomPacketData;
        }

        public EnterRoomPacket()
        {
            InitHeader();
            EnterRoomPacketData = new List<byte>();
        }
    }
}
