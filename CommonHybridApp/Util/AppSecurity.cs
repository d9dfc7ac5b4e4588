using System;
using System.Security.Cryptography;
using System.Text;

namespace CommonHybridApp.Util
{
    public class AppSecurity
    {
        // 웹 페이지와 약속한 AES-256 키와 IV
        private const string AES_KEY = "CommonHybridApp-web-query-key-32";
        private const string AES_IV = "CommonHybridApp!";

        /// <summary>
        /// AES-256-CBC (PKCS7) 로 암호화해 URL 에 그대로 붙일 수 있는 Base64 (+ → -, / → _, = 제거) 로 돌려준다.
        /// </summary>
        public static string AESEncrypt(string value)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(AES_KEY);
                aes.IV = Encoding.UTF8.GetBytes(AES_IV);
                byte[] plain = Encoding.UTF8.GetBytes(value);
                byte[] encrypted = aes.EncryptCbc(plain, aes.IV, PaddingMode.PKCS7);
                return Convert.ToBase64String(encrypted).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            }
        }
    }
}
