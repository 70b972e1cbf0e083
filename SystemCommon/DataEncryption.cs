using System;
using System.Security.Cryptography;
using System.Text;

namespace SystemCommon
{
    /// <summary>
    /// 数据加密: the download addresses the server sends are AES-128-CBC (PKCS7) with key and IV
    /// both the MD5 of the UTF-8 key text, given as Base64 of the cipher bytes.
    /// </summary>
    public class DataEncryption
    {
        public string Decrypt(string cipherText, string key)
        {
            using (var md5 = MD5.Create())
            using (var aes = Aes.Create())
            {
                var keyBytes = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
                using (var decryptor = aes.CreateDecryptor(keyBytes, keyBytes))
                {
                    var bytes = Convert.FromBase64String(cipherText);
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
                }
            }
        }
    }
}
