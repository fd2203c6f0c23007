using System.Security.Cryptography;
using System.Text;

namespace MjLib
{
    public static class Crypto
    {
        /// <summary>
        /// 문자열(UTF-8)의 SHA-1 해시를 소문자 16진수로 반환 (PHP sha1()과 같은 형식)
        /// </summary>
        public static string GetSHA1Hash(string text)
        {
            StringBuilder sb = new StringBuilder();
            using (SHA1 sha1 = SHA1.Create())
            {
                foreach (byte b in sha1.ComputeHash(Encoding.UTF8.GetBytes(text)))
                {
                    sb.Append(b.ToString("x2"));
                }
            }
            return sb.ToString();
        }
    }
}
