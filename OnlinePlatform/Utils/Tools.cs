/*
 * Converts DateTime values to and from seconds since the Unix epoch, and draws an int seed from a
 * cryptographic random generator.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace OnlinePlatform.Utils
{
    public class Tools
    {
        /// <summary>
        /// 时间转换为UnixTime
        /// </summary>
        public static long DateTimeToUnixTimestamp(DateTime dateTime)
        {
            // The epoch only takes the input's Kind and nothing is converted, so a Local time
            // counts from local 1970 midnight. Convert.ToInt64 rounds fractional seconds, for
            // example 90.6 to 91.
            var newDateTime = new DateTime(1970, 1, 1, 0, 0, 0, dateTime.Kind);
            return Convert.ToInt64((dateTime - newDateTime).TotalSeconds);
        }

        /// <summary>
        /// UnixTime转换为时间
        /// </summary>
        public static DateTime UnixTimestampToDateTime(DateTime target, long timestamp)
        {
            // Only target's Kind is used; its date and time are ignored.
            var start = new DateTime(1970, 1, 1, 0, 0, 0, target.Kind);
            return start.AddSeconds(timestamp);
        }

        /// <summary>
        /// 获取随机数种子
        /// </summary>
        public static int GetRandomSeed()
        {
            byte[] bytes = new byte[4];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(bytes);
            }
            // All 32 random bits are used, so the seed can be negative.
            return BitConverter.ToInt32(bytes, 0);
        }
    }
}
