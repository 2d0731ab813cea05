/*
 * Hashes the UTF-8 bytes of text with MD5 and writes each hash byte as two lowercase hex digits,
 * giving 32 characters.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Mellatec.Utilities.Helpers
{
    public static class CryptHelper
    {
        /// <summary>
        /// UTF-8 文本的 MD5（小写十六进制）
        /// </summary>
        public static string GetUtf8Md5(string text)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }
    }
}
