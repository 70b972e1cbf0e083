/*
 * Builds the sign-out request, a bodyless message whose header carries the log-out action code and
 * a fresh sequence number. DoPack adds nothing, and DoAfterPack sets DataSize to zero, fills in
 * both CRC32 checksums and places the header at the front. DoEncrypt encrypts the empty part after
 * the header. The field LoginKeepAlivePacketData holds the bytes through every step and is the
 * list GetData returns, so the steps must have run in that order first.
 */
using OnlinePlatform.Models;
using OnlinePlatform.Utils;
using System.Collections.Generic;
using System.Linq;

namespace OnlinePlatform.Packets.RequestPackets
{
    public class LogOutPacket : BaseRequestPacket
    {
        /// <summary>
        /// Holds first the body and then header plus body. DoEncrypt replaces it with a new list.
        /// </summary>
        List<byte> LoginKeepAlivePacketData;

        TcpPacketHeader Header;

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void InitHeader()
        {
            Header = new TcpPacketHeader
            {
                ActionCode = (int)ActionCode.HANDLER_CODE_LOGIN_OUT,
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
            // Zero, because nothing is ever packed into the body.
            Header.DataSize = LoginKeepAlivePacketData.Count;
            var tempHeaderBuf = PacketHelper.StructToBytes(Header);
            // HeaderSum is taken over the header serialized without checksums, excluding its last
            // CheckSum-sized bytes. DataSum covers the empty body.
            Header.CheckSumObj = new CheckSum
            {
                HeaderSum = CRC32.GetCRC32(tempHeaderBuf.Take(PacketHelper.GetStructSize(typeof(TcpPacketHeader)) - PacketHelper.GetStructSize(typeof(CheckSum))).ToArray()),
                DataSum = CRC32.GetCRC32(LoginKeepAlivePacketData.ToArray()),
            };
            tempHeaderBuf = PacketHelper.StructToBytes(Header);
            // The header with its checksums goes in front of the body, which is empty here.
            LoginKeepAlivePacketData.InsertRange(0, tempHeaderBuf);
        }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void DoEncrypt()
        {
            var structSize = PacketHelper.GetStructSize(typeof(TcpPacketHeader));
            // With no body, this yields an empty array for Encrypt.
            var encryptBuf = LoginKeepAlivePacketData.Skip(structSize).ToArray();
            encryptBuf = PacketHelper.Encrypt(encryptBuf);
            LoginKeepAlivePacketData = LoginKeepAlivePacketData.Take(structSize).ToList();
            LoginKeepAlivePacketData.AddRange(encryptBuf);
        }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public List<byte> GetData()
        {
            return LoginKeepAlivePacketData;
        }

        public LogOutPacket()
        {
            // InitHeader writes only Header and never touches the buffer, so these two lines work
            // in either order.
            InitHeader();
            LoginKeepAlivePacketData = new List<byte>();
        }
    }
}
