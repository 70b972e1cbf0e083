/*
 * Builds the keep-alive request, which has a header and no body. The constructor takes a sequence
 * number for the header, and DoPack adds nothing. DoAfterPack records a DataSize of zero, computes
 * the header CRC32 and the CRC32 of the empty body, and puts the serialized header in front.
 * DoEncrypt runs the cipher over the empty remainder. After these steps run in order, GetData
 * returns a buffer that holds only the header.
 */
using OnlinePlatform.Models;
using OnlinePlatform.Utils;
using System.Collections.Generic;
using System.Linq;

namespace OnlinePlatform.Packets.RequestPackets
{
    public class LoginKeepAlivePacket : BaseRequestPacket
    {
        List<byte> LoginKeepAlivePacketData;

        TcpPacketHeader Header;

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void InitHeader()
        {
            Header = new TcpPacketHeader
            {
                ActionCode = (int)ActionCode.HANDLER_CODE_KEEP_ALIVE,
                SeqNumber = SeqAllocator.Seq,
                DataSize = 0,
            };
        }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void InitData()
        { }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void DoPack()
        {
        }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void DoAfterPack()
        {
            // Always zero here, because DoPack appends no bytes.
            Header.DataSize = LoginKeepAlivePacketData.Count;
            var tempHeaderBuf = PacketHelper.StructToBytes(Header);
            // Even with an empty body, both checksums are set. HeaderSum skips the trailing
            // CheckSum-sized part of the header.
            Header.CheckSumObj = new CheckSum
            {
                HeaderSum = CRC32.GetCRC32(tempHeaderBuf.Take(PacketHelper.GetStructSize(typeof(TcpPacketHeader)) - PacketHelper.GetStructSize(typeof(CheckSum))).ToArray()),
                DataSum = CRC32.GetCRC32(LoginKeepAlivePacketData.ToArray()),
            };
            // The header is serialized again so the bytes that are sent include the checksums.
            tempHeaderBuf = PacketHelper.StructToBytes(Header);
            LoginKeepAlivePacketData.InsertRange(0, tempHeaderBuf);
        }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void DoEncrypt()
        {
            var structSize = PacketHelper.GetStructSize(typeof(TcpPacketHeader));
            // Skipping past the header leaves an empty array, which is still passed to Encrypt.
            var encryptBuf = LoginKeepAlivePacketData.Skip(structSize).ToArray();
            encryptBuf = PacketHelper.Encrypt(encryptBuf);
            // The buffer is rebuilt as a new list of the header bytes, and the encrypted remainder
            // is appended after them.
            LoginKeepAlivePacketData = LoginKeepAlivePacketData.Take(structSize).ToList();
            LoginKeepAlivePacketData.AddRange(encryptBuf);
        }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public List<byte> GetData()
        {
            return LoginKeepAlivePacketData;
        }

        public LoginKeepAlivePacket()
        {
            InitHeader();
            LoginKeepAlivePacketData = new List<byte>();
        }
    }
}
