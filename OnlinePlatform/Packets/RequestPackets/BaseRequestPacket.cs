/*
 * Declares the build steps of an outgoing packet: header and data setup, packing, encryption, byte
 * export.
 */
using System.Collections.Generic;

namespace OnlinePlatform.Packets.RequestPackets
{
    public interface BaseRequestPacket
    {
        void InitHeader();
        void InitData();

        void DoPack();

        void DoAfterPack();

        void DoEncrypt();

        //trans to list to send ,只在发送前做转换
        List<byte> GetData(); 
        

    }

}
