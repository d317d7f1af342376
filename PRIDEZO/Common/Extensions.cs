using System.Collections.Generic;

namespace PRIDEZO.Common
{
    public static class Extensions
    {
        /// <summary>
        /// join the items' text with the separator.
        /// </summary>
        public static string ToStr<T>(this IEnumerable<T> list, string separator)
        {
            return list == null ? "" : string.Join(separator, list);
        }

        public static string ToString<T>(this IEnumerable<T> list, string separator)
        {
            return list.ToStr(separator);
        }

        public static string ToString<T>(this IEnumerable<T> list, char separator)
        {
            return list.ToStr(separator.ToString());
        }

        /// <summary>
        /// the number in the text, 0 when it is not a number.
        /// </summary>
        public static int ToInt(this string text)
        {
            int i = 0;
            int.TryParse((text ?? "").Trim(), out i);
            return i;
        }
    }
}
