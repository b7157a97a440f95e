/*
 * String conversions that return a fallback value instead of throwing.
 */
using System;

namespace ToolsLibrary.util
{
    public class Tools
    {
        /// <summary>
        /// 字符串转整数，不是数字时返回-1
        /// </summary>
        public static int StrToInt(string str)
        {
            int result;
            // Null, empty, non-numeric and out-of-range text all give -1, so a caller cannot tell
            // any of them apart from a real "-1".
            return int.TryParse(str, out result) ? result : -1;
        }

        /// <summary>
        /// 字符串转布尔值，不能识别时返回false
        /// </summary>
        public static bool StrToBool(string str)
        {
            bool result;
            // Only "true" gives true; case does not matter and surrounding spaces are ignored.
            return bool.TryParse(str, out result) && result;
        }
    }
}
