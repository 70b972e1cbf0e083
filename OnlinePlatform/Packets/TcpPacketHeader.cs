/*
 * The plain header in front of every packet body: action code, sequence number, the plain body
 * length and, as its last member, the CRC32 checksums of the header bytes before it and of the body.
 * Laid out sequentially without padding, so Marshal gives the bytes that go on the wire.
 */
using System.Runtime.InteropServices;

namespace OnlinePlatform.Packets
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TcpPacketHeader
    {
        public int ActionCode;
        public int SeqNumber;
        public int DataSize;
        /// <summary>
        /// Must stay the last member: HeaderSum covers the header bytes before it.
        /// </summary>
        public CheckSum CheckSumObj;
    }
}
