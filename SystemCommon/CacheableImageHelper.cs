using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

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
            var name = MD5Helper.GetStringMd5Code(url);
            return Path.Combine(CommonBaseHelper.AppDirectory, folder.Replace('\\', Path.DirectorySeparatorChar), name + Path.GetExtension(StringHelper.GetNetworkFileName(url, false)));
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

        /// <summary>
        /// Shows the picture at url in image: from its cached file in cachePath when isCache and it is
        /// there, else from the server (then kept in cachePath when isCache; no cachePath, no cache).
        /// isAsync loads on a worker thread. A picture that cannot be had shows failedImage and is
        /// logged under logTitle.
        /// </summary>
        public static void GetImage(Image image, string url, string cachePath, bool isAsync, bool isCache = true, ImageSource failedImage = null, string logTitle = "")
        {
            Action load = () =>
            {
                var bytes = LoadImageBytes(url, cachePath, isCache, logTitle);
                image.Dispatcher.BeginInvoke(new Action(() => image.Source = bytes == null ? failedImage : ToImageSource(bytes)));
            };
            if (isAsync)
            {
                Task.Factory.StartNew(load);
            }
            else
            {
                load();
            }
        }

        /// <summary>
        /// The picture's bytes, from the cache or the server (see GetImage); null when it cannot be had.
        /// </summary>
        internal static byte[] LoadImageBytes(string url, string cachePath, bool isCache, string logTitle)
        {
            try
            {
                var file = isCache && !string.IsNullOrEmpty(cachePath) ? GetCacheFileName(cachePath, url) : null;
                if (file != null && File.Exists(file))
                {
                    return File.ReadAllBytes(file);
                }
                byte[] bytes;
                using (var client = new WebClient())
                {
                    bytes = client.DownloadData(url);
                }
                if (file != null)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.WriteAllBytes(file, bytes);
                }
                return bytes;
            }
            catch (Exception ex)
            {
                if (logTitle != null)
                {
                    LogHelper.Error(ex, logTitle + " " + url);
                }
                return null;
            }
        }

        /// <summary>
        /// The picture in bytes, decoded at once (frozen, so any thread may show it).
        /// </summary>
        internal static ImageSource ToImageSource(byte[] bytes)
        {
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.StreamSource = new MemoryStream(bytes);
            bitmap.EndInit();
            bitmap.Freeze();
            return bitmap;
        }
    }
}
