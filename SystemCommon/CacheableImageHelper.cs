using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SystemCommon
{
    /// <summary>
    /// 图片缓存: pictures of the servers kept on disk under the program folder, one file per address.
    /// </summary>
    public static class CacheableImageHelper
    {
        /// <summary>
        /// 图片类别, each with its cache folder.
        /// </summary>
        public enum ImageType
        {
            AVATAR
        }

        private static string Folder(ImageType type)
        {
            return @"Data\CacheUserAvatar\";
        }

        /// <summary>
        /// The cached file of url in folder (relative to the program folder): its name is the MD5 of the address plus its extension.
        /// </summary>
        public static string GetCacheFileName(string folder, string url)
        {
            using (var md5 = MD5.Create())
            {
                var name = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(url))).Replace("-", "");
                return Path.Combine(CommonBaseHelper.AppDirectory, folder.Replace('\\', Path.DirectorySeparatorChar), name + Path.GetExtension(StringHelper.GetNetworkFileName(url, false)));
            }
        }

        /// <summary>
        /// The cached file of url when it is there, else url itself (the picture is then loaded from the server).
        /// </summary>
        public static string GetCacheFilePath(string folder, string url)
        {
            var file = GetCacheFileName(folder, url);
            return File.Exists(file) ? file : url;
        }

        public static string GetCacheFilePath(ImageType type, string url)
        {
            return GetCacheFilePath(Folder(type), url);
        }

        /// <summary>
        /// Deletes the files in folder (relative to the program folder, or full) last written more
        /// than days days ago; a missing folder is left alone.
        /// </summary>
        public static void DeleteOldCacheFiles(string folder, int days)
        {
            var path = Path.Combine(CommonBaseHelper.AppDirectory, folder.Replace('\\', Path.DirectorySeparatorChar));
            if (!Directory.Exists(path))
            {
                return;
            }
            foreach (var file in Directory.GetFiles(path))
            {
                try
                {
                    if (File.GetLastWriteTime(file) < DateTime.Now.AddDays(-days))
                    {
                        File.Delete(file);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex, file);
                }
            }
        }
    }
}
