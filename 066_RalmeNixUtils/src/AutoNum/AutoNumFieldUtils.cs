using System.Globalization;
using System.Text;

namespace RalmeNix.Utils.AutoNum
{
    /// <summary>How a sequence number is written.</summary>
    public enum AutoNumType
    {
        /// <summary>1, 2, 3 …</summary>
        Number,

        /// <summary>1, 2, 3 …</summary>
        Decimal,

        /// <summary>a, b, c … z, aa …</summary>
        Letters,

        /// <summary>A, B, C … Z, AA …</summary>
        Capital,

        /// <summary>一, 二 … 一十, 一十一 … 二十 (Chinese numerals, tens always with their digit).</summary>
        Chinese_Number_2,

        /// <summary>Group labels in Chinese numerals, as <see cref="Chinese_Number_2"/>.</summary>
        自动组号,

        /// <summary>Group member numbers: 1, 2, 3 …</summary>
        组员号,
    }

    public static class AutoNumFieldUtils
    {
        private const string Digits = "零一二三四五六七八九";
        private static readonly string[] Units = { "", "十", "百", "千" };

        /// <summary>The number (1 and up) written the given way.</summary>
        public static string GetAutoNum(AutoNumType type, int number)
        {
            switch (type)
            {
                case AutoNumType.Letters:
                    return Letters(number).ToLowerInvariant();
                case AutoNumType.Capital:
                    return Letters(number);
                case AutoNumType.Chinese_Number_2:
                case AutoNumType.自动组号:
                    return Chinese(number);
                default:
                    return number.ToString(CultureInfo.InvariantCulture);
            }
        }

        private static string Letters(int number)
        {
            var text = new StringBuilder();
            while (number > 0)
            {
                number--;
                text.Insert(0, (char)('A' + number % 26));
                number /= 26;
            }
            return text.ToString();
        }

        /// <summary>Chinese numerals up to 9999; 10 is "一十", 105 is "一百零五".</summary>
        private static string Chinese(int number)
        {
            if (number <= 0 || number > 9999)
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }
            var digits = number.ToString(CultureInfo.InvariantCulture);
            var text = new StringBuilder();
            var pendingZero = false;
            for (var i = 0; i < digits.Length; i++)
            {
                var digit = digits[i] - '0';
                var unit = Units[digits.Length - 1 - i];
                if (digit == 0)
                {
                    pendingZero = text.Length > 0;
                    continue;
                }
                if (pendingZero)
                {
                    text.Append(Digits[0]);
                    pendingZero = false;
                }
                text.Append(Digits[digit]).Append(unit);
            }
            return text.ToString();
        }
    }
}
