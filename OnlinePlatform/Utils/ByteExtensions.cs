/*
 * Byte-array slicing used by the packet parsers.
 */
using System;

namespace OnlinePlatform.Utils
{
    public static class ByteExtensions
    {
        /// <summary>
        /// 从offset处读取count个字节
        /// </summary>
        public static byte[] ReadData(this byte[] src, int offset, int count)
        {
            byte[] result = new byte[count];
            Buffer.BlockCopy(src, offset, result, 0, count);
            return result;
        }
    }
}
