// Stand-in for Lucene.Chinese (CharType): the kind of a text's first character.
namespace Lucene.Chinese
{
    public enum CharType
    {
        CHINESE,
        ENGLISH,
        NUMBER,
        OTHER
    }

    public static class CharTypeExtensions
    {
        /// <summary>Chinese for a CJK ideograph, English for a Latin letter (also full-width), Number for a digit, else Other.</summary>
        public static CharType GetCharType(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return CharType.OTHER;
            }
            char c = text[0];
            if ((c >= '\u4e00' && c <= '\u9fff') || (c >= '\u3400' && c <= '\u4dbf') || (c >= '\uf900' && c <= '\ufaff'))
            {
                return CharType.CHINESE;
            }
            if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= 'ａ' && c <= 'ｚ') || (c >= 'Ａ' && c <= 'Ｚ'))
            {
                return CharType.ENGLISH;
            }
            return char.IsDigit(c) ? CharType.NUMBER : CharType.OTHER;
        }
    }
}
