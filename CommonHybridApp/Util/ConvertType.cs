using System;
using System.Text;

namespace CommonHybridApp.Util
{
    public class ConvertType
    {
        /// <summary>
        /// Base64 (UTF-8) 디코딩
        /// </summary>
        public static string Base64Decode(string value)
        {
            // Invalid Base64 throws FormatException, and null throws ArgumentNullException. The
            // bytes are read as UTF-8.
            return Encoding.UTF8.GetString(Convert.FromBase64String(value));
        }
    }
}
