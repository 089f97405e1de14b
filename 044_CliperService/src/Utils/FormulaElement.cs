using System;
using System.Linq;
using NetOffice.WordApi;

namespace CliperService.Utils
{
    public static class FormulaElement
    {
        static readonly char[] ArrOpr = new[] { '+', '-', '*', '/' };

        /// <summary>
        /// Brackets an expression holding + - * or /, after full-width operators are turned into
        /// ASCII ones. Text that is one group in parentheses is returned unchanged.
        /// </summary>
        public static string FormulaToSafeFormat(this string strCode)
        {
            if (strCode.StartsWith("(") && strCode.EndsWith(")") && IsSingleGroup(strCode))
            {
                return strCode;
            }
            var arrStr = strCode.ToCharArray();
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
                }
            }
            var newStr = new string(arrStr);
            // FirstOrDefault yields '\0' when the operator is missing, so any non-zero result
            // means the operator is present.
            if (ArrOpr.Any(opr => arrStr.FirstOrDefault(c => c == opr) != 0x0000))
            {
                return "(" + newStr + ")";
            }
            return newStr;
        }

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
