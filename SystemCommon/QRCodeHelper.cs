using System.Drawing;
using QRCoder;

namespace SystemCommon
{
    /// <summary>
    /// 二维码: draws text (a web address, ...) as a QR code picture, through QRCoder.
    /// </summary>
    public static class QRCodeHelper
    {
        /// <summary>
        /// The QR code of text, 5 pixels a module, black on white.
        /// </summary>
        public static Bitmap CreateQRCode(string text)
        {
            using (var generator = new QRCodeGenerator())
            using (var data = generator.CreateQrCode(text, QRCodeGenerator.ECCLevel.M))
            using (var code = new QRCode(data))
            {
                return code.GetGraphic(5);
            }
        }
    }
}
