/*
 * Generates a random code of the configured length from a character set chosen by CodeType and
 * draws it over six silver noise lines as a PNG in a MemoryStream, which the caller then owns and
 * disposes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace SystemCommon
{
    /// <summary>
    /// 验证码: a random code and its picture (PNG).
    /// </summary>
    public class ValidCodeHelper
    {
        public enum CodeType
        {
            Number,
            Letter,
            NumberAndLetter
        }

        private static readonly Random Random = new Random();
        private readonly int _length;
        private readonly CodeType _type;

        public ValidCodeHelper(int length, CodeType type)
        {
            _length = length;
            _type = type;
        }

        /// <summary>
        /// A new code (Item1) and its picture (Item2, a PNG stream at position 0).
        /// </summary>
        public Tuple<string, Stream> GetCheckCodeImg()
        {
            var chars = _type == CodeType.Number ? "0123456789" : _type == CodeType.Letter ? "ABCDEFGHJKLMNPQRSTUVWXYZ" : "23456789ABCDEFGHJKLMNPQRSTUVWXYZ";
            var code = new StringBuilder();
            for (int i = 0; i < _length; i++)
            {
                code.Append(chars[Random.Next(chars.Length)]);
            }
            var stream = new MemoryStream();
            // The width grows by 16 pixels per character plus 10, so a 4-character code gets a 74
            // by 30 bitmap.
            using (var bitmap = new Bitmap(_length * 16 + 10, 30))
            using (var g = Graphics.FromImage(bitmap))
            using (var font = new Font("Arial", 16, FontStyle.Bold))
            {
                g.Clear(Color.White);
                for (int i = 0; i < 6; i++)
                {
                    g.DrawLine(Pens.Silver, Random.Next(bitmap.Width), Random.Next(bitmap.Height), Random.Next(bitmap.Width), Random.Next(bitmap.Height));
                }
                g.DrawString(code.ToString(), font, Brushes.DarkBlue, 3, 3);
                bitmap.Save(stream, ImageFormat.Png);
            }
            // Save leaves the stream at its end, so it is rewound for a reader to start at the PNG
            // header.
            stream.Position = 0;
            return Tuple.Create(code.ToString(), (Stream)stream);
        }
    }
}
