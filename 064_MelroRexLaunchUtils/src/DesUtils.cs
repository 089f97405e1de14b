using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MelroRex.LaunchUtils
{
    /// <summary>
    /// DES (CBC) with a text key: the key's first 8 ASCII bytes (padded with '0') serve as key and
    /// IV. Plain text is UTF-8, padded with NULs (callers trim them off after decrypting); cipher
    /// text is upper-case hex, so it goes into URLs as it is.
    /// </summary>
    public static class DesUtils
    {
        public static string EncryptDes(string plainText, string key)
        {
            using (var des = Create(key))
            using (var output = new MemoryStream())
            {
                using (var crypto = new CryptoStream(output, des.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    var bytes = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
                    crypto.Write(bytes, 0, bytes.Length);
                }
                var hex = new StringBuilder();
                foreach (var b in output.ToArray())
                {
                    hex.Append(b.ToString("X2"));
                }
                return hex.ToString();
            }
        }

        /// <summary>The plain text, still followed by its NUL padding.</summary>
        public static string DecryptDes(string cipherText, string key)
        {
            var bytes = new byte[cipherText.Length / 2];
            for (var i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(cipherText.Substring(i * 2, 2), 16);
            }
            using (var des = Create(key))
            using (var decryptor = des.CreateDecryptor())
            {
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        private static DES Create(string key)
        {
            var keyBytes = Encoding.ASCII.GetBytes((key ?? string.Empty).PadRight(8, '0').Substring(0, 8));
            var des = DES.Create();
            des.Mode = CipherMode.CBC;
            des.Padding = PaddingMode.Zeros;
            des.Key = keyBytes;
            des.IV = keyBytes;
            return des;
        }
    }
}
