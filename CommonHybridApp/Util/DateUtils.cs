using System;

namespace CommonHybridApp.Util
{
    public class DateUtils
    {
        // 앱 날짜 형식
        public const string DATE_FORMAT = "yyyy-MM-dd";

        /// <summary>
        /// 오늘 날짜. format 이 "" 이면 앱 날짜 형식을 쓴다.
        /// </summary>
        public static string Date(string format)
        {
            return DateTime.Now.ToString(format == "" ? DATE_FORMAT : format);
        }

        /// <summary>
        /// 값이 null 또는 "" 이면 기본값
        /// </summary>
        public static string IsNull(string value, string defaultValue)
        {
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }
    }
}
