/*
 * Hashes text with MD5 over its UTF-8 bytes and returns the digest as hexadecimal.
 */
using System.Security.Cryptography;
using System.Text;

namespace PelviVio
{
    /// <summary>
    /// MD5加密
    /// </summary>
    public static class MD5Encrypt
    {
        /// <summary>
        /// 字符串的MD5值（32位大写十六进制）
        /// </summary>
        public static string MD5EncryptString(string strText)
        {
            using (MD5 md5 = MD5.Create())
            {
                // Null is hashed as the empty string. The 16-byte digest gives 32 characters, two
                // uppercase hex digits per byte via X2.
                byte[] bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(strText ?? ""));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in bytes)
                {
                    sb.Append(b.ToString("X2"));
                }
                return sb.ToString();
            }
        }
    }
}
