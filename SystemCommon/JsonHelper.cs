using Newtonsoft.Json;

namespace SystemCommon
{
    /// <summary>
    /// JSON转换 (Newtonsoft.Json).
    /// </summary>
    public static class JsonHelper
    {
        public static string SerializeJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// Gives null for empty text; throws on text that is not JSON of T.
        /// </summary>
        public static T DeserializeJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json ?? "");
        }
    }
}
