using System;
using System.IO;
using System.Xml.Serialization;
using SystemCommon;

namespace SystemCore
{
    /// <summary>
    /// XML 读写 (XmlSerializer).
    /// </summary>
    public static class XMLHelper<T>
    {
        /// <summary>
        /// Reads T from the file; default(T) when the file is missing or unreadable.
        /// </summary>
        public static T LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                return default(T);
            }
            try
            {
                using (var stream = File.OpenRead(path))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, path);
                return default(T);
            }
        }

        /// <summary>
        /// Writes obj to the file, creating its folder.
        /// </summary>
        public static void SaveToFile(T obj, string path)
        {
            var folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            using (var stream = File.Create(path))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, obj);
            }
        }
    }
}
