using System.Security.Cryptography;
using System.Text;

namespace RalmeNix.BusinessFramework.Tools
{
    /// <summary>
    /// Decrypts a DRM content ticket: AES in ECB mode with PKCS7 padding under the given key,
    /// the plain text read as UTF-8.
    /// </summary>
    internal static class DrmAesUtils
    {
        public static string DecryptAes(byte[] data, byte[] key)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.PKCS7;
                using (var decryptor = aes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
                }
            }
        }
    }
}
