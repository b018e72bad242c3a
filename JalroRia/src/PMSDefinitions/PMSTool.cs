/*
 * Symmetric encryption helpers: Enc turns text into AES ciphertext and Dec turns it back, each
 * building a fresh Aes object and transform from the given key and IV and disposing both after one
 * call.
 */
using System.Security.Cryptography;
using System.Text;

namespace PMSDefinitions
{
    /// <summary>
    /// AES (CBC, PKCS7) over UTF-8 text with the caller's 16-byte key and IV.
    /// </summary>
    public static class PMSTool
    {
        public static byte[] Enc(string text, byte[] key, byte[] iv)
        {
            using (var aes = Aes.Create())
            using (var encryptor = aes.CreateEncryptor(key, iv))
            {
                var data = Encoding.UTF8.GetBytes(text);
                // TransformFinalBlock pads and encrypts all input in one call, so the output is a
                // whole number of 16-byte blocks; 5 bytes of text give 16.
                return encryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }

        public static string Dec(byte[] data, byte[] key, byte[] iv)
        {
            using (var aes = Aes.Create())
            using (var decryptor = aes.CreateDecryptor(key, iv))
            {
                // A wrong key, IV or damaged data makes the padding check fail and throws instead
                // of returning text.
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}
