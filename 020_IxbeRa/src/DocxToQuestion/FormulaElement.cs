/*
 * Prepares one formula element for use as an operand. FormulaToSafeFormat returns the text
 * unchanged when it is a single bracket group. Otherwise it turns full-width *, +, - and / into
 * ASCII and wraps the text in brackets if it then contains any of those four operators.
 */
using System.Linq;

namespace IxbeRa.DocxToQuestion
{
    /// <summary>
    /// 公式元素
    /// </summary>
    public static class FormulaElement
    {
        /// <summary>
        /// 安全格式化方式
        /// </summary>
        /// <param name="strCode"></param>
        /// <returns></returns>
        public static string FormulaToSafeFormat(this string strCode)
        {
            // "(a+b)" is returned as is, but "(a)+(b)" is not one group and becomes "((a)+(b))";
            // full-width operators inside an already bracketed group stay unconverted.
            if (strCode.StartsWith("(") && strCode.EndsWith(")") && IsSingleGroup(strCode))
                return strCode;
            char[] arrStr = strCode.ToCharArray();
            for (int i = 0; i < arrStr.Length; i++)
            {
                switch (arrStr[i])
                {
                    case '＊':
                        arrStr[i] = '*';
                        break;
                    case '＋':
                        arrStr[i] = '+';
                        break;
                    case '－':
                        arrStr[i] = '-';
                        break;
                    case '／':
                        arrStr[i] = '/';
                        break;
                    default:
                        break;
                }
            }
            string str = new string(arrStr);
            // FirstOrDefault returns '\0' when the operator is absent, so any non-zero result
            // means it occurs; a leading minus counts too, so "-1" becomes "(-1)".
            if (ArrOpr.Any(opr => arrStr.FirstOrDefault(c => c == opr) != 0))
                return "(" + str + ")";
            return str;
        }

        private static readonly char[] ArrOpr = { '+', '-', '*', '/' };

        /// <summary>
        /// Checks that the first bracket closes only at the last character: in "(a)(b)" the depth
        /// returns to 0 at index 2, before the end, so the result is false.
        /// </summary>
        private static bool IsSingleGroup(string strCode)
        {
            int depth = 0;
            for (int i = 0; i < strCode.Length; i++)
            {
                if (strCode[i] == '(') depth++;
                else if (strCode[i] == ')') depth--;
                if (depth == 0 && i < strCode.Length - 1) return false;
            }
            return true;
        }
    }
}
