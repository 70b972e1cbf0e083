/*
 * CRC32 of the packet checksums: the standard CRC-32, computed by System.IO.Hashing.
 */
using System.IO.Hashing;

namespace OnlinePlatform.Utils
{
    public class CRC32
    {
        /// <summary>
        /// 计算CRC32
        /// </summary>
        public static uint GetCRC32(byte[] data)
        {
            return Crc32.HashToUInt32(data);
        }
    }
}
