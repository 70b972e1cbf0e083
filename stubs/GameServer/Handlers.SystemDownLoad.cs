using System;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class GameServer
    {
        /// <summary>
        /// The download library's requests (013): act=GetCTDiskUrl turns a cloud-disk share into the
        /// direct address of the file on this server's file server, /files/&lt;file&gt;.
        /// </summary>
        private void RegisterSystemDownLoad()
        {
            Route(r => r["act"] == "GetCTDiskUrl", r =>
                Response.Json(new { rtn = "1", info = new { url = Url + "files/" + Uri.EscapeDataString(r["file"] ?? "") } }));
        }

        /// <summary>
        /// Encrypts a download address the way the server sends it (SystemCommon.DataEncryption
        /// decrypts it): AES-128-CBC, PKCS7, key and IV the MD5 of the UTF-8 key, Base64.
        /// </summary>
        public static string Encrypt(string text, string key)
        {
            using (var aes = Aes.Create())
            {
                var keyBytes = MD5.HashData(Encoding.UTF8.GetBytes(key));
                var bytes = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(aes.CreateEncryptor(keyBytes, keyBytes).TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        /// <summary>
        /// An accelerator entry as the client's Downloader takes it: its download addresses (zzdz, and fxdz when set),
        /// after files fills in "{files}", encrypted with the shared key; an empty fxdz stays empty.
        /// </summary>
        private static JObject EncryptedAccelerator(JToken a, Func<string, string> files) => new JObject((JObject)a)
        {
            ["zzdz"] = Encrypt(files((string)a["zzdz"]), "HZLYP2014"),
            ["fxdz"] = (string)a["fxdz"] == "" ? "" : Encrypt(files((string)a["fxdz"]), "HZLYP2014")
        };
    }
}
