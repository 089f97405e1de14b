using System.IO;
using System.Text;

namespace RalmeNix.GeneralFile.Model
{
    /// <summary>
    /// Reads text files of whatever encoding the teachers' files come in: a byte-order mark
    /// (UTF-8, UTF-16, UTF-32) names it; without one, text that is valid UTF-8 is UTF-8 and any
    /// other is the Chinese code page GBK (936).
    /// </summary>
    public static class ReadText
    {
        /// <summary>
        /// Writes the text of source to target as UTF-8 (with its byte-order mark).
        /// </summary>
        public static void FileToUTF8(string source, string target)
        {
            File.WriteAllText(target, Open(source), new UTF8Encoding(true));
        }

        /// <summary>
        /// The text of the file, decoded in its encoding.
        /// </summary>
        public static string Open(string path)
        {
            var bytes = File.ReadAllBytes(path);
            int bom;
            var encoding = GetEncoding(bytes, out bom);
            return encoding.GetString(bytes, bom, bytes.Length - bom);
        }

        /// <summary>
        /// The encoding of the bytes, and the length of its byte-order mark at their start.
        /// </summary>
        public static Encoding GetEncoding(byte[] bytes, out int bom)
        {
            if (StartsWith(bytes, 0xEF, 0xBB, 0xBF))
            {
                bom = 3;
                return Encoding.UTF8;
            }
            if (StartsWith(bytes, 0xFF, 0xFE, 0x00, 0x00))
            {
                bom = 4;
                return Encoding.UTF32;
            }
            if (StartsWith(bytes, 0x00, 0x00, 0xFE, 0xFF))
            {
                bom = 4;
                return new UTF32Encoding(true, true);
            }
            if (StartsWith(bytes, 0xFF, 0xFE))
            {
                bom = 2;
                return Encoding.Unicode;
            }
            if (StartsWith(bytes, 0xFE, 0xFF))
            {
                bom = 2;
                return Encoding.BigEndianUnicode;
            }
            bom = 0;
            return IsUtf8(bytes) ? Encoding.UTF8 : Encoding.GetEncoding(936);
        }

        private static bool StartsWith(byte[] bytes, params byte[] mark)
        {
            if (bytes.Length < mark.Length)
            {
                return false;
            }
            for (int i = 0; i < mark.Length; i++)
            {
                if (bytes[i] != mark[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Whether the bytes are well-formed UTF-8 (plain ASCII is).
        /// </summary>
        private static bool IsUtf8(byte[] bytes)
        {
            int i = 0;
            while (i < bytes.Length)
            {
                var b = bytes[i];
                int follow = b < 0x80 ? 0 : (b & 0xE0) == 0xC0 ? 1 : (b & 0xF0) == 0xE0 ? 2 : (b & 0xF8) == 0xF0 ? 3 : -1;
                if (follow < 0 || i + follow >= bytes.Length)
                {
                    return false;
                }
                for (int j = 1; j <= follow; j++)
                {
                    if ((bytes[i + j] & 0xC0) != 0x80)
                    {
                        return false;
                    }
                }
                i += follow + 1;
            }
            return true;
        }
    }
}
