/*
 * Turns text into a fixed-length MD5 fingerprint: the UTF-8 bytes are hashed and each of the 16
 * digest bytes is written as hex.
 */
using System.Security.Cryptography;
using System.Text;

namespace PMSDefinitions
{
    public static class PmsMD5Hash
    {
        /// <summary>
        /// MD5 of the UTF-8 text as 32 lower-case hex digits.
        /// </summary>
        public static string GetMd5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var hex = new StringBuilder();
                foreach (var b in md5.ComputeHash(Encoding.UTF8.GetBytes(input)))
                {
                    // x2 pads every byte to two digits, so byte 10 becomes 0a and the result is
                    // exactly 32 characters.
                    hex.Append(b.ToString("x2"));
                }
                return hex.ToString();
            }
        }
    }
}
