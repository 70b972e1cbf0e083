/*
 * Declares unpacking of an incoming response from a raw byte array.
 */
namespace OnlinePlatform.Packets.ResponsePackets
{
    public interface BaseResponsePacket
    {
        void DoUnpack(byte[] data);
    }
}
