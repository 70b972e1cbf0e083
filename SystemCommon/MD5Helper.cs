using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SystemCommon
{
    /// <summary>
    /// MD5: 32 lower-case hex digits.
    /// </summary>
    public static class MD5Helper
    {
        public static string GetFileMd5Code(string path)
        {
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(path))
            {
                return ToHex(md5.ComputeHash(stream));
            }
        }

        /// <summary>
        /// MD5 of the text's UTF-8 bytes.
        /// </summary>
        public static string GetStringMd5Code(string text)
        {
            using (var md5 = MD5.Create())
            {
                return ToHex(md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? "")));
            }
        }

        private static string ToHex(byte[] hash)
        {
            var sb = new StringBuilder();
            foreach (var b in hash)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
