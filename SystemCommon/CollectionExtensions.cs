using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SystemCommon
{
    /// <summary>
    /// 集合扩展
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// Each item of a non-generic collection (UIElementCollection, ...) converted.
        /// </summary>
        public static List<T> ConvertAll<T>(this IEnumerable source, Func<object, T> converter)
        {
            return source.Cast<object>().Select(converter).ToList();
        }

        /// <summary>
        /// The first item that is not default (null), or default.
        /// </summary>
        public static T FirstNonDefault<T>(this IEnumerable<T> source)
        {
            return source.FirstOrDefault(x => !EqualityComparer<T>.Default.Equals(x, default(T)));
        }
    }
}
