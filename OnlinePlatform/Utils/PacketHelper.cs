/*
 * Converts between in-memory values and the byte layout of network packets, and applies a
 * reversible byte scramble. Primitive helpers turn shorts, ints and bools into BitConverter bytes
 * in machine byte order, and turn strings into a 2-byte length prefix followed by GB2312 bytes.
 * Fixed-layout structs go through unmanaged memory with Marshal. The Read*Struct methods walk a
 * buffer field by field with the same primitive readers and return the decoded model together with
 * the number of bytes consumed, so nested readers can be chained. Encrypt and Decrypt modify the
 * given array in place and undo each other.
 */
using OnlinePlatform.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace OnlinePlatform.Utils
{
    public class PacketHelper
    {
        /// <summary>
        /// 加密
        /// </summary>
        public static byte[] Encrypt(byte[] data)
        {
            // Arrays of 0 or 1 byte come back unchanged.
            if (data.Length > 1)
            {
                int start = 0, end = data.Length - 1;
                // Each pass pairs the byte at start with its mirror at end, working inward. With
                // v1 at the front and v2 at the back, the front becomes v1+2*v2 and the back
                // becomes v1+v2, both wrapping modulo 256 through the byte casts. Example: [200,
                // 100] gives back 300 mod 256 = 44 and front 100 + 44 = 144, so [144, 44].
                for (; start < end; start++, end--)
                {
                    byte v1 = data[start];
                    byte v2 = data[end];

                    byte result1 = (byte)(v1 + v2);
                    byte result2 = (byte)(v2 + result1);
                    data[start] = result2;
                    data[end] = result1;
                }

                //奇数个字节
                if (start == end)
                {
                    // After the loop, start equals end only for odd lengths, and then start is the
                    // middle index Length/2, which no pair touched. That byte is XORed with the
                    // already scrambled first byte, so Decrypt must undo this step before it
                    // un-mixes the pairs.
                    data[data.Length / 2] = (byte)(data[0] ^ data[data.Length / 2]);
                }
            }
            return data;
        }

        /// <summary>
        /// 解密
        /// </summary>
        public static byte[] Decrypt(byte[] data)
        {
            if (data.Length > 1)
            {
                //奇数个字节
                if (data.Length % 2 != 0)
                {
                    // This runs before the pair loop because data[0] must still hold the scrambled
                    // value that Encrypt XORed with; XOR with the same byte restores the middle.
                    data[data.Length / 2] = (byte)(data[0] ^ data[data.Length / 2]);
                }

                for (int start = 0, end = data.Length - 1; start < end; start++, end--)
                {
                    // data[start] holds v1+2*v2 and data[end] holds v1+v2, so their difference is
                    // the original back byte, and subtracting that from data[end] gives the
                    // original front byte. Example: [144, 44] gives 144-44 = 100 and 44-100
                    // wrapped = 200, restoring [200, 100].
                    byte v2 = data[start];
                    byte v1 = data[end];
                    byte n2 = (byte)(v2 - v1);
                    byte n1 = (byte)(v1 - n2);
                    data[start] = n1;
                    data[end] = n2;
                }
            }
            return data;
        }

        /// <summary>
        /// 获取结构体字节数
        /// </summary>
        [System.Reflection.Obfuscation]
        public static int GetStructSize(object structObj)
        {
            // Marshal.SizeOf gives the unmanaged size, including any padding from the struct's
            // layout, so it may differ from the sum of the field sizes.
            return Marshal.SizeOf(structObj);
        }

        /// <summary>
        /// 获取结构体字节数
        /// </summary>
        [System.Reflection.Obfuscation]
        public static int GetStructSize(Type strcutType)
        {
            return Marshal.SizeOf(strcutType);
        }

        /// <summary>
        /// 结构体转byte数组
        /// </summary>
        /// <param name="structObj">要转换的结构体</param>
        /// <returns>转换后的byte数组</returns>
        [System.Reflection.Obfuscation]
        public static byte[] StructToBytes(object structObj)
        {
            //得到结构体的大小
            var size = GetStructSize(structObj);

            //创建byte数组
            var bytes = new byte[size];

            //分配结构体大小的内存空间
            var structPtr = Marshal.AllocHGlobal(size);

            // The buffer is freed in finally, so it is released even when StructureToPtr throws.
            // fDeleteOld is false because freshly allocated memory holds no earlier structure to
            // release.
            try
            {
                //将结构体拷到分配好的内存空间
                Marshal.StructureToPtr(structObj, structPtr, false);

                //从内存空间拷到byte数组
                Marshal.Copy(structPtr, bytes, 0, size);

                //返回byte数组
                return bytes;
            }
            finally
            {
                //释放内存空间
                Marshal.FreeHGlobal(structPtr);
            }
        }

        /// <summary>
        /// byte数组转结构体
        /// </summary>
        /// <param name="bytes">byte数组</param>
        /// <param name="strcutType">结构体类型</param>
        /// <returns>转换后的结构体</returns>
        [System.Reflection.Obfuscation]
        public static object BytesToStruct(byte[] bytes, Type strcutType)
        {
            //得到结构体的大小
            int size = GetStructSize(strcutType);

            //分配结构体大小的内存空间
            var structPtr = Marshal.AllocHGlobal(size);

            try
            {
                //将byte数组拷到分配好的内存空间
                Marshal.Copy(bytes, 0, structPtr, size);

                //将内存空间转换为目标结构体
                return Marshal.PtrToStructure(structPtr, strcutType);
            }
            finally
            {
                //释放内存空间
                Marshal.FreeHGlobal(structPtr);
            }
        }

        /// <summary>
        /// int16
        /// </summary>
        [System.Reflection.Obfuscation]
        public static byte[] ShortToBytes(short val)
        {
            // BitConverter writes in the machine's byte order, which is little-endian on common
            // hardware, so 0x0102 becomes [0x02, 0x01].
            return CopyToByteArray(BitConverter.GetBytes(val), 2);
        }

        /// <summary>
        /// int16
        /// </summary>
        [System.Reflection.Obfuscation]
        public static short BytesToShort(byte[] val)
        {
            // Reads the first 2 bytes from index 0; further bytes are ignored and fewer than 2
            // throw.
            return BitConverter.ToInt16(val, 0);
        }

        /// <summary>
        /// int32
        /// </summary>
        [System.Reflection.Obfuscation]
        public static byte[] IntToBytes(int val)
        {
            return CopyToByteArray(BitConverter.GetBytes(val), 4);
        }

        /// <summary>
        /// int32
        /// </summary>
        [System.Reflection.Obfuscation]
        public static int BytesToInt(byte[] val)
        {
            return BitConverter.ToInt32(val, 0);
        }

        /// <summary>
        /// bool
        /// </summary>
        [System.Reflection.Obfuscation]
        public static byte[] BoolToBytes(bool val)
        {
            // true becomes [1] and false becomes [0].
            return CopyToByteArray(BitConverter.GetBytes(val), 1);
        }

        /// <summary>
        /// bool
        /// </summary>
        [System.Reflection.Obfuscation]
        public static bool BytesToBool(byte[] val)
        {
            // Any nonzero first byte reads as true.
            return BitConverter.ToBoolean(val, 0);
        }

        [System.Reflection.Obfuscation]
        public static byte[] ObjectToBytes(object obj)
        {
            var bytes = StructToBytes(obj);
            // StructToBytes already returns a fresh array of exactly the struct size, and this
            // copies it once more at the same length.
            return CopyToByteArray(bytes, bytes.Length);
        }

        [System.Reflection.Obfuscation]
        public static object BytesToObject(byte[] obj, Type strcutType)
        {
            return BytesToStruct(obj, strcutType);
        }

        /// <summary>
        /// string
        /// return bytes[2+len]
        /// </summary>
        [System.Reflection.Obfuscation]
        public static byte[] StringToBytes(string str)
        {
            List<byte> ls = new List<byte>();

            // The prefix is the encoded byte count, not the character count. "ab" becomes [2, 0,
            // 0x61, 0x62] on little-endian hardware, and an empty string becomes just [0, 0].
            byte[] bytes = System.Text.Encoding.GetEncoding("GB2312").GetBytes(str);
            int byteLen = bytes.Length;
            // The (short) cast wraps byte counts above 32767 to negative values in the prefix.
            ls.AddRange(ShortToBytes((short)byteLen));
            if (byteLen > 0)
            {
                ls.AddRange(CopyToByteArray(bytes, byteLen));
            }

            return ls.ToArray();
        }

        /// <summary>
        /// string
        /// </summary>
        [System.Reflection.Obfuscation]
        public static string BytesToString(byte[] val)
        {
            // Decodes the whole array and expects no length prefix; the Read*Struct methods read
            // the prefix themselves and pass only the string bytes.
            return System.Text.Encoding.GetEncoding("GB2312").GetString(val);
        }

        private static byte[] CopyToByteArray(byte[] buff, int count)
        {
            // Copies the first count bytes of buff into a new array of that length; a count larger
            // than buff.Length makes Buffer.BlockCopy throw.
            byte[] result = new byte[count];
            Buffer.BlockCopy(buff, 0, result, 0, count);
            return result;
        }

        [System.Reflection.Obfuscation]
        public static Tuple<BattleUserInfo, int> ReadBattleUserInfoStruct(byte[] val)
        {
            int offset = 0;
            BattleUserInfo data = new BattleUserInfo();
            // BattleUserInfo begins with a BaseUserInfo at offset 0, so the nested reader runs on
            // the whole buffer and its consumed byte count becomes the offset of the fields that
            // follow.
            var typeItem = ReadBaseUserInfoStruct(val);
            data.BaseInfo = typeItem.Item1;
            offset += typeItem.Item2;


            // VirtualIP uses the layout StringToBytes writes: a 2-byte length, then that many
            // GB2312 bytes.
            byte[] arr = val.ReadData(offset, 2);
            short strLen = PacketHelper.BytesToShort(arr);
            offset += 2;

            arr = val.ReadData(offset, strLen);
            data.VirtualIP = PacketHelper.BytesToString(arr);
            offset += strLen;

            arr = val.ReadData(offset, 1);
            data.FightState = PacketHelper.BytesToBool(arr);
            offset++;

            // The returned count covers the base info, the prefixed string and the one-byte flag.
            return new Tuple<BattleUserInfo, int>(data, offset);
        }

        [System.Reflection.Obfuscation]
        public static Tuple<BaseUserInfo, int> ReadBaseUserInfoStruct(byte[] val)
        {
            // Layout in order is a 4-byte UserId, then prefixed UserName and Password, a 4-byte
            // Level, a prefixed LevelName, and six 4-byte ints from IconID to AdminRight. The
            // fixed parts add up to 38 bytes, so names "ab" and "x" with an empty password give a
            // consumed count of 38 + 2 + 0 + 1 = 41.
            int offset = 0;
            BaseUserInfo data = new BaseUserInfo();

            //ID
            byte[] arr = val.ReadData(offset, 4);
            data.UserId = PacketHelper.BytesToInt(arr);
            offset += 4;

            //账号
            arr = val.ReadData(offset, 2);
            // Each string is read as its 2-byte length and then exactly that many bytes, and
            // offset advances past both so the next field starts right after the text.
            short strLen = PacketHelper.BytesToShort(arr);
            offset += 2;

            arr = val.ReadData(offset, strLen);
            data.UserName = PacketHelper.BytesToString(arr);
            offset += strLen;

            //密码
            arr = val.ReadData(offset, 2);
            strLen = PacketHelper.BytesToShort(arr);
            offset += 2;

            arr = val.ReadData(offset, strLen);
            data.Password = PacketHelper.BytesToString(arr);
            offset += strLen;

            //Level
            arr = val.ReadData(offset, 4);
            data.Level = PacketHelper.BytesToInt(arr);
            offset += 4;

            //LevelName
            arr = val.ReadData(offset, 2);
            strLen = PacketHelper.BytesToShort(arr);
            offset += 2;

            arr = val.ReadData(offset, strLen);
            data.LevelName = PacketHelper.BytesToString(arr);
            offset += strLen;

            //Icon
            arr = val.ReadData(offset, 4);
            data.IconID = PacketHelper.BytesToInt(arr);
            offset += 4;

            //OnlineTime
            arr = val.ReadData(offset, 4);
            data.OnlineTime = PacketHelper.BytesToInt(arr);
            offset += 4;

            //VipLevel
            arr = val.ReadData(offset, 4);
            data.VipLevel = PacketHelper.BytesToInt(arr);
            offset += 4;

            //Gold
            arr = val.ReadData(offset, 4);
            data.Gold = PacketHelper.BytesToInt(arr);
            offset += 4;

            //Bean
            arr = val.ReadData(offset, 4);
            data.Bean = PacketHelper.BytesToInt(arr);
            offset += 4;

            //Right
            arr = val.ReadData(offset, 4);
            data.AdminRight = PacketHelper.BytesToInt(arr);
            offset += 4;

            // The offset equals the bytes consumed, which lets ReadBattleUserInfoStruct continue
            // from it.
            return new Tuple<BaseUserInfo, int>(data, offset);
        }

        [System.Reflection.Obfuscation]
        public static Tuple<GameInfo, int> ReadGameInfoStruct(byte[] val)
        {
            // Layout is a 4-byte GameId, then prefixed GameName, GameExe and GameParam, one raw
            // byte each for GameIcon and GameInject, then prefixed GameDLL, GameDLLMD5 and
            // GameInjectExe.
            int offset = 0;
            GameInfo data = new GameInfo();

            byte[] arr = val.ReadData(offset, 4);
            data.GameId = PacketHelper.BytesToInt(arr);
            offset += 4;

            arr = val.ReadData(offset, 2);
            short strLen = PacketHelper.BytesToShort(arr);
            offset += 2;

            arr = val.ReadData(offset, strLen);
            data.GameName = PacketHelper.BytesToString(arr);
            offset += strLen;

            arr = val.ReadData(offset, 2);
            strLen = PacketHelper.BytesToShort(arr);
            offset += 2;

            arr = val.ReadData(offset, strLen);
            data.GameExe = PacketHelper.BytesToString(arr);
            offset += strLen;

            arr = val.ReadData(offset, 2);
            strLen = PacketHelper.BytesToShort(arr);
            offset += 2;

            arr = val.ReadData(offset, strLen);
            data.GameParam = PacketHelper.BytesToString(arr);
            offset += strLen;

            arr = val.ReadData(offset, 1);
            // GameIcon and GameInject keep the raw byte value instead of going through
            // BytesToBool.
            data.GameIcon = arr.First();
            offset++;

            arr = val.ReadData(offset, 1);
            data.GameInject = arr.First();
            offset++;

            arr = val.ReadData(offset, 2);
            strLen = PacketHelper.BytesToShort(arr);
            offset += 2;

            arr = val.ReadData(offset, strLen);
            data.GameDLL = PacketHelper.BytesToString(arr);
            offset += strLen;

            arr = val.ReadData(offset, 2);
            strLen = PacketHelper.BytesToShort(arr);
            offset += 2;

            arr = val.ReadData(offset, strLen);
            data.GameDLLMD5 = PacketHelper.BytesToString(arr);
            offset += strLen;

            arr = val.ReadData(offset, 2);
            strLen = PacketHelper.BytesToShort(arr);
            offset += 2;

            arr = val.ReadData(offset, strLen);
            data.GameInjectExe = PacketHelper.BytesToString(arr);
            offset += strLen;

            return new Tuple<GameInfo, int>(data, offset);
        }

        [System.Reflection.Obfuscation]
        public static Tuple<RoomInfo, int> ReadRoomInfoStruct(byte[] val)
        {
            // Layout is GameId and RoomId as 4-byte ints, a prefixed RoomName, a one-byte
            // UseRandomVIP flag, four 4-byte counts, a prefixed TrackerIP, a 2-byte TrackerPort,
            // prefixed ExtInjectDLL and GameCheckSum, and a 4-byte EnterUserMinLevel.
            int offset = 0;
            RoomInfo data = new RoomInfo();

            //GameId
            byte[] arr = val.ReadData(offset, 4);
            data.GameId = PacketHelper.BytesToInt(arr);
            offset += 4;

            //RoomId
            arr = val.ReadData(offset, 4);
            data.RoomId = PacketHelper.BytesToInt(arr);
            offset += 4;

            //RoomName
            arr = val.ReadData(offset, 2);
            short strLen = PacketHelper.BytesToShort(arr);
            offset += 2;

            arr = val.ReadData(offset, strLen);
            data.RoomName = PacketHelper.BytesToString(arr);
            offset += strLen;

            //UseRandomVIP
            arr = val.ReadData(offset, 1);
            data.UseRandomVIP = PacketHelper.BytesToBool(arr);
            offset++;

            //CurUserCount
            arr = val.ReadData(offset, 4);
            data.CurUserCount = PacketHelper.BytesToInt(arr);
            offset += 4;

            //MaxNormalPlayer
            arr = val.ReadData(offset, 4);
            data.MaxNormalPlayer = PacketHelper.BytesToInt(arr);
            offset += 4;

            //MaxPlayer
            arr = val.ReadData(offset, 4);
            data.MaxPlayer = PacketHelper.BytesToInt(arr);
            offset += 4;

            //CheatUserCount
            arr = val.ReadData(offset, 4);
            data.CheatUserCount = PacketHelper.BytesToInt(arr);
            offset += 4;

            //TrackerIP
            arr = val.ReadData(offset, 2);
            strLen = PacketHelper.BytesToShort(arr);
            offset += 2;

            arr = val.ReadData(offset, strLen);
            data.TrackerIP = PacketHelper.BytesToString(arr);
            offset += strLen;

            //TrackerPort
            arr = val.ReadData(offset, 2);
            // TrackerPort is a bare 2-byte short with no length prefix, unlike the string fields
            // around it.
            data.TrackerPort = PacketHelper.BytesToShort(arr);
            offset += 2;

            //ExtInjectDLL
            arr = val.ReadData(offset, 2);
            strLen = PacketHelper.BytesToShort(arr);
            offset += 2;

            arr = val.ReadData(offset, strLen);
            data.ExtInjectDLL = PacketHelper.BytesToString(arr);
            offset += strLen;

            //GameCheckSum
            arr = val.ReadData(offset, 2);
            strLen = PacketHelper.BytesToShort(arr);
            offset += 2;

            arr = val.ReadData(offset, strLen);
            data.GameCheckSum = PacketHelper.BytesToString(arr);
            offset += strLen;

            //EnterUserMinLevel
            arr = val.ReadData(offset, 4);
            data.EnterUserMinLevel = PacketHelper.BytesToInt(arr);
            offset += 4;

            return new Tuple<RoomInfo, int>(data, offset);
        }

        [System.Reflection.Obfuscation]
        public static Tuple<BaseAck, int> ReadBaseAckStruct(byte[] val)
        {
            // An acknowledgement is a 4-byte ResultCode followed by a prefixed ResultMsg.
            int offset = 0;
            BaseAck data = new BaseAck();

            //ret
            byte[] arr = val.ReadData(offset, 4);
            data.ResultCode = PacketHelper.BytesToInt(arr);
            offset += 4;

            //msg
            arr = val.ReadData(offset, 2);
            short strLen = PacketHelper.BytesToShort(arr);
            offset += 2;

            arr = val.ReadData(offset, strLen);
            data.ResultMsg = PacketHelper.BytesToString(arr);
            offset += strLen;
            return new Tuple<BaseAck, int>(data, offset);
        }

        [System.Reflection.Obfuscation]
        public static Tuple<ChatMsgInfo, int> ReadChatMsgInfoStruct(byte[] val)
        {
            // Layout is FromID and ToID as 4-byte ints, then prefixed FromName, ToName and Msg, a
            // one-byte IsPrivate flag, and a ChatFontStyle block.
            int offset = 0;
            ChatMsgInfo data = new ChatMsgInfo();

            byte[] arr = val.ReadData(offset, 4);
            data.FromID = PacketHelper.BytesToInt(arr);
            offset += 4;

            arr = val.ReadData(offset, 4);
            data.ToID = PacketHelper.BytesToInt(arr);
            offset += 4;

            arr = val.ReadData(offset, 2);
            short strLen = PacketHelper.BytesToShort(arr);
            offset += 2;

            arr = val.ReadData(offset, strLen);
            data.FromName = PacketHelper.BytesToString(arr);
            offset += strLen;

            arr = val.ReadData(offset, 2);
            strLen = PacketHelper.BytesToShort(arr);
            offset += 2;

            arr = val.ReadData(offset, strLen);
            data.ToName = PacketHelper.BytesToString(arr);
            offset += strLen;

            arr = val.ReadData(offset, 2);
            strLen = PacketHelper.BytesToShort(arr);
            offset += 2;

            arr = val.ReadData(offset, strLen);
            data.Msg = PacketHelper.BytesToString(arr);
            offset += strLen;

            arr = val.ReadData(offset, 1);
            data.IsPrivate = PacketHelper.BytesToBool(arr);
            offset++;

            // The font reader counts from index 0, so it gets a copy of the remaining bytes
            // through Skip. Its consumed count is added back so the returned offset covers the
            // whole message.
            var dataOffset = ReadChatFontStyleStruct(val.Skip(offset).ToArray());
            data.FontStyle = dataOffset.Item1;
            offset += dataOffset.Item2;

            return new Tuple<ChatMsgInfo, int>(data, offset);
        }

        [System.Reflection.Obfuscation]
        public static Tuple<ChatFontStyle, int> ReadChatFontStyleStruct(byte[] val)
        {
            // A font style is a prefixed Name, a 4-byte Color and five raw bytes for Size, Bold,
            // Italic, Underline and Strikeout, which makes 11 fixed bytes plus the name.
            int offset = 0;
            ChatFontStyle data = new ChatFontStyle();

            byte[] arr = val.ReadData(offset, 2);
            short strLen = PacketHelper.BytesToShort(arr);
            offset += 2;

            arr = val.ReadData(offset, strLen);
            data.Name = PacketHelper.BytesToString(arr);
            offset += strLen;

            arr = val.ReadData(offset, 4);
            data.Color = PacketHelper.BytesToInt(arr);
            offset += 4;

            arr = val.ReadData(offset, 1);
            data.Size = arr.First();
            offset++;

            arr = val.ReadData(offset, 1);
            data.Bold = arr.First();
            offset++;

            arr = val.ReadData(offset, 1);
            data.Italic = arr.First();
            offset++;

            arr = val.ReadData(offset, 1);
            data.Underline = arr.First();
            offset++;

            arr = val.ReadData(offset, 1);
            data.Strikeout = arr.First();
            offset++;

            return new Tuple<ChatFontStyle, int>(data, offset);
        }
    }
}
