// Stand-in for Microsoft.International.Converters.PinYinConverter.ChineseChar: the pinyin of a
// Chinese character, here only its initial letter. GB2312 orders its level-1 characters
// (0xB0A1-0xD7F9) by pinyin, so the letter follows from the character's code in that code page;
// other characters have no known pinyin (PinyinCount 0).
using System;
using System.Collections.ObjectModel;
using System.Text;

namespace Microsoft.International.Converters.PinYinConverter
{
    public class ChineseChar
    {
        // First GB2312 code of each initial (no word starts with I, U or V).
        private static readonly int[] Starts =
        {
            0xB0A1, 0xB0C5, 0xB2C1, 0xB4EE, 0xB6EA, 0xB7A2, 0xB8C1, 0xB9FE, 0xBBF7, 0xBFA6, 0xC0AC, 0xC2E8,
            0xC4C3, 0xC5B6, 0xC5BE, 0xC6DA, 0xC8BB, 0xC8F6, 0xCBFA, 0xCDDA, 0xCEF4, 0xD1B9, 0xD4D1, 0xD7FA
        };
        private const string Initials = "ABCDEFGHJKLMNOPQRSTWXYZ";

        private readonly string[] _pinyins;

        /// <summary>Throws NotSupportedException for a character that is not Chinese, as the library does.</summary>
        public ChineseChar(char ch)
        {
            if (ch < '\u4e00' || ch > '\u9fa5')
                throw new NotSupportedException("Not a Chinese character: " + ch);
            byte[] bytes = Encoding.GetEncoding(936).GetBytes(new[] { ch });
            int code = bytes.Length == 2 ? bytes[0] << 8 | bytes[1] : 0;
            // The library writes each reading in capitals with its tone digit last; the tone is
            // not known here, so 5 (the neutral tone) stands in its place.
            for (int i = 0; i < Initials.Length; i++)
            {
                if (code >= Starts[i] && code < Starts[i + 1])
                {
                    _pinyins = new[] { Initials[i] + "5" };
                    return;
                }
            }
            _pinyins = new string[0];
        }

        public short PinyinCount
        {
            get { return (short)_pinyins.Length; }
        }

        public ReadOnlyCollection<string> Pinyins
        {
            get { return new ReadOnlyCollection<string>(_pinyins); }
        }
    }
}
