/*
 * Builds the sign-in request. The body holds user name, password, force-login flag, three version
 * numbers, reconnect flag, initial room id, InitUIP and VerDLLMd5, packed in that fixed order.
 * InitData stores the values, and DoPack serializes them with PacketHelper. DoAfterPack sets
 * DataSize and both CRC32 checksums and puts the serialized header in front, and DoEncrypt
 * encrypts the body while the header stays readable. Callers must run these steps in this order
 * before GetData, because DoEncrypt assumes the header already sits at the front of the buffer.
 */
using OnlinePlatform.Models;
using OnlinePlatform.Utils;
using System.Collections.Generic;
using System.Linq;

namespace OnlinePlatform.Packets.RequestPackets
{
    public class LoginAuthPacket : BaseRequestPacket
    {
        List<byte> LoginAuthPacketData;

        TcpPacketHeader Header;

        string UserName;
        string Password;
        bool ForceLogin;
        int ClientVer;
        int MajorVer;
        int MinorVer;
        bool ReConnect;
        int InitRoomID;
        int InitUIP;
        string VerDLLMd5;

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void InitHeader()
        {
            // The sequence number is read from SeqAllocator once, when the packet is constructed,
            // not when it is packed.
            Header = new TcpPacketHeader
            {
                ActionCode = (int)ActionCode.HANDLER_CODE_LOGIN_AUTH,
                SeqNumber = SeqAllocator.Seq,
                DataSize = 0,
            };
        }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void InitData()
        { }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void InitData(
            string userName,
            string password,
            bool forceLogin,
            int clientVer,
            int majorVer,
            int minorVer,
            bool reConnect,
            int initRoomID,
            int initUIP,
            string verDLLMd5
        )
        {
            UserName = userName;
            Password = password;
            ForceLogin = forceLogin;
            ClientVer = clientVer;
            MajorVer = majorVer;
            MinorVer = minorVer;
            ReConnect = reConnect;
            InitRoomID = initRoomID;
            InitUIP = initUIP;
            VerDLLMd5 = verDLLMd5;
        }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void DoPack()
        {
            // The order of these appends is the layout the receiver reads. Strings pass through
            // StringToBytes, so their encoded lengths decide where every later field lands.
            LoginAuthPacketData.AddRange(PacketHelper.StringToBytes(UserName));
            LoginAuthPacketData.AddRange(PacketHelper.StringToBytes(Password));
            LoginAuthPacketData.AddRange(PacketHelper.BoolToBytes(ForceLogin));
            LoginAuthPacketData.AddRange(PacketHelper.IntToBytes(ClientVer));
            LoginAuthPacketData.AddRange(PacketHelper.IntToBytes(MajorVer));
            LoginAuthPacketData.AddRange(PacketHelper.IntToBytes(MinorVer));
            LoginAuthPacketData.AddRange(PacketHelper.BoolToBytes(ReConnect));
            LoginAuthPacketData.AddRange(PacketHelper.IntToBytes(InitRoomID));
            LoginAuthPacketData.AddRange(PacketHelper.IntToBytes(InitUIP));
            LoginAuthPacketData.AddRange(PacketHelper.StringToBytes(VerDLLMd5));
        }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void DoAfterPack()
        {
            // The header records the plain body size, measured before any encryption.
            Header.DataSize = LoginAuthPacketData.Count;
            // This first serialization happens while CheckSumObj is still unset. It is used only
            // as input for HeaderSum.
            var tempHeaderBuf = PacketHelper.StructToBytes(Header);
            Header.CheckSumObj = new CheckSum
            {
                HeaderSum = CRC32.GetCRC32(tempHeaderBuf.Take(PacketHelper.GetStructSize(typeof(TcpPacketHeader)) - PacketHelper.GetStructSize(typeof(CheckSum))).ToArray()),
                DataSum = CRC32.GetCRC32(LoginAuthPacketData.ToArray()),
            };
            // The header is serialized again so the emitted bytes contain the checksums just
            // computed.
            tempHeaderBuf = PacketHelper.StructToBytes(Header);
            LoginAuthPacketData.InsertRange(0, tempHeaderBuf);
        }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public void DoEncrypt()
        {
            var structSize = PacketHelper.GetStructSize(typeof(TcpPacketHeader));
            // Skipping the header size leaves exactly the packed body. DataSize and DataSum still
            // describe that body as it was before encryption.
            var encryptBuf = LoginAuthPacketData.Skip(structSize).ToArray();
            encryptBuf = PacketHelper.Encrypt(encryptBuf);
            // Take(...).ToList() builds a new list. A reference to the old list, taken from
            // GetData earlier, does not see the encrypted bytes.
            LoginAuthPacketData = LoginAuthPacketData.Take(structSize).ToList();
            LoginAuthPacketData.AddRange(encryptBuf);
        }

        [System.Reflection.Obfuscation(ApplyToMembers = true)]
        public List<byte> GetData()
        {
            // Returns the buffer itself, not a copy, so changes made by the caller alter this
            // packet.
            return LoginAuthPacketData;
        }

        public LoginAuthPacket()
        {
            InitHeader();
            LoginAuthPacketData = new List<byte>();
        }
    }
}
