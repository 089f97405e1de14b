using System;
using System.Security.Cryptography;
using System.Text;

namespace RalmeNix.BusinessFramework.Tools
{
    /// <summary>
    /// MD5 digests of UTF-8 text for the DRM requests: the raw 16 bytes (an AES key) or their
    /// Base64 form (a request digest).
    /// </summary>
    internal static class DrmMD5Utils
    {
        public static byte[] GetMD5Byte(string text)
        {
            using (var md5 = MD5.Create())
            {
                return md5.ComputeHash(Encoding.UTF8.GetBytes(text));
            }
        }

        public static string GetBase64MD5(string text)
        {
            return Convert.ToBase64String(GetMD5Byte(text));
        }
    }
}
