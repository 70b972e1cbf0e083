/*
 * The two CRC32 values a packet header carries: HeaderSum over the header bytes in front of this
 * struct, DataSum over the plain body.
 */
using System.Runtime.InteropServices;

namespace OnlinePlatform.Packets
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CheckSum
    {
        public uint HeaderSum;
        public uint DataSum;
    }
}
