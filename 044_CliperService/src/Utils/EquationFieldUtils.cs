using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace CliperService.Utils
{
    public class EquationFieldUtils
    {

        /// <summary>
        /// Turns a Word EQ field code into a linear formula, or returns null when the text has no
        /// "eq" or no switch after "\eq" is removed.
        /// </summary>
        public static string Dear(string filed)
        {
            var strField = filed.Trim(' ');
           
            if (strField.IndexOf("eq", StringComparison.Ordinal) < 0)
            {
                return null;
            }
            strField = strField.Replace("\\eq", "");
            var firstIndex = strField.IndexOf('\\');
            if (firstIndex < 0)
            {
                return null;
            }
            // Drops everything before the first switch, such as field keywords or leading text.
            strField = strField.Substring(firstIndex);
            // A letter followed by a digit 2-9 is read as a power, e.g. "x2" becomes "x^2".
            var reg = new Regex("[a-zA-Z][2-9]");
            strField = reg.Replace(strField, MatchEvaluatorFactorial);
            // The power rule also hits function names, so "sin^2x" is undone to "sin2x"; these
            // lines must run after the regex.
            strField = strField.Replace("sin^", "sin");
            strField = strField.Replace("cos^", "cos");
            strField = strField.Replace("tan^", "tan");
            strField = strField.Replace("cot^", "cot");
            strField = strField.Replace("sec^", "sec");
            strField = strField.Replace("csc^", "csc");
            return RecursionConvert(strField);
        }


        /// <summary>
        /// Inserts "^" between the letter and digit of a two-character match; other lengths pass
        /// through unchanged.
        /// </summary>
        private static string MatchEvaluatorFactorial(Match match)
        {
            var arr = match.Value.ToCharArray();
            if (arr.Length == 2)
            {
                return arr[0] + "^" + arr[1];
            }
            return match.Value;


        }

        /// <summary>
        /// Stack-based conversion for \f and \r only. Parentheses that open no formula stay as
        /// text, and the input comes back unchanged when no outermost formula closes.
        /// </summary>
        public static string Convert(string strCode)
        {
            Stack<FormulaBase> stack = new Stack<FormulaBase>();
            int leftBrackets = 0;
            Stack<int> openDepths = new Stack<int>();
            char[] arrCode = strCode.ToCharArray(0, strCode.Length);
            var strTemp = string.Empty;
            for (int i = 0; i < strCode.Length; i++)
            {
                if (arrCode[i] == '\\')
                {

                    if (!string.IsNullOrEmpty(strTemp) && stack.Count > 0)
                    {
                        // Text collected before a nested switch is parked on the enclosing formula
                        // so it can be prepended when that formula closes.
                        stack.Peek().TempString += strTemp;
                        strTemp = string.Empty;
                    }
                    // A backslash that is the last character stays as text.
                    switch (strCode.Substring(i, Math.Min(2, strCode.Length - i)))
                    {
                        case "\\f":
                            stack.Push(new FormulaBase()
                            {
                                CorrespondSwitch = "\\f",
                                ElementNum = 2,
                                FormulaName = "Fraction"
                            });

                            // Skips the switch letter; the loop's own increment moves past the
                            // backslash.
                            i++;
                            continue;
                        case "\\r":
                            stack.Push(new FormulaBase()
                            {
                                CorrespondSwitch = "\\r",
                                ElementNum = 2,
                                FormulaName = "Reagan",
                                DefaultElement = "2"
                            });

                            i++;
                            continue;
                    }
                }

                if (arrCode[i] == '(')
                {
                    leftBrackets++;
                    if (stack.Count > openDepths.Count)
                    {
                        strTemp = string.Empty;
                        openDepths.Push(leftBrackets);
                        continue;
                    }
                }
                if (arrCode[i] == ')')
                {
                    if (openDepths.Count == 0 || openDepths.Peek() != leftBrackets)
                    {
                        leftBrackets--;
                        strTemp += arrCode[i].ToString();
                        continue;
                    }
                    openDepths.Pop();
                    FormulaBase fb = stack.Peek();
                    if (!string.IsNullOrEmpty(fb.TempString))
                    {
                        strTemp = stack.Peek().TempString + strTemp;
                    }
                    // Commas separate arguments, e.g. "1,2" gives a fraction's numerator and
                    // denominator.
                    string[] arrStrElement = strTemp.Split(',');
                    switch (fb.CorrespondSwitch)
                    {
                        case "\\f":
                        case "\\r":
                            {
                                fb.Elements = arrStrElement.ToList();
                                FormulaBase formulaTemp = fb;
                                stack.Pop();
                                if (stack.Count > 0)
                                {

                                    // A closed inner formula becomes text inside its parent's
                                    // argument list.
                                    stack.Peek().TempString += formulaTemp.ToString();
                                }
                                else
                                {
                                    return formulaTemp.ToString();
                                }
                                break;
                            }
                    }
                    strTemp = string.Empty;
                    leftBrackets--;
                    continue;
                }

                strTemp += arrCode[i].ToString();
            }
            return strCode;
        }

        /// <summary>
        /// Recursively rewrites the first switch in the string, then the text after its argument
        /// group. Text before the switch is kept as is.
        /// </summary>
        public static string RecursionConvert(string strCode)
        {
            if (string.IsNullOrEmpty(strCode))
            {
                return "";
            }
            int iFirstIndex = strCode.IndexOf('\\');
            if (iFirstIndex == -1)
            {
                return strCode;
            }
            else
            {
                int iEndIndex;//子公式串在strCode中的结束下标
                var formulaStr = strCode.Substring(iFirstIndex, Math.Min(2, strCode.Length - iFirstIndex));

                // A blank stands in when nothing follows the one-letter switch.
                char formulaChar = iFirstIndex + 2 < strCode.Length ? strCode[iFirstIndex + 2] : ' ';
                int iMark = 2;
                // A letter after the switch makes a three-character switch such as "\al"; other
                // switches are taken as two characters.
                if ((formulaChar >= 'A' && formulaChar <= 'Z') || (formulaChar >= 'a' && formulaChar <= 'z'))
                {
                    formulaStr = formulaStr + strCode[iFirstIndex + 2];
                    iMark = 3;
                }
                // iEndIndex points just past the closing bracket of the switch's argument group.
                var strTemp = MatchFormulaContent(strCode, iFirstIndex + iMark, out iEndIndex);
                FormulaBase fb = null;

                switch (formulaStr)
                {
                    case "\\f":
                        fb = new FormulaBase
                        {
                            CorrespondSwitch = formulaStr,
                            ElementNum = 2,
                            FormulaName = "Fraction",
                            Elements = RecursionConvert(strTemp).Split(',').ToList()
                        };
                        break;
                    case "\\r":
                        fb = new FormulaBase
                        {
                            CorrespondSwitch = formulaStr,
                            ElementNum = 2,
                            FormulaName = "Fraction",
                            DefaultElement = "2",
                            Elements = RecursionConvert(strTemp).Split(',').ToList()
                        };
                        break;
                    case "\\b":
                        fb = new FormulaBase()
                        {
                            CorrespondSwitch = formulaStr,
                            ElementNum = 1,
                            FormulaName = "Brackets",
                            DefaultElement = "()",
                            Elements = RecursionConvert(strTemp).Split(',').ToList()
                        };
                        break;
                    case "\\al":
                        fb = new FormulaBase()
                        {
                            CorrespondSwitch = formulaStr,
                            ElementNum = 2,
                            DefaultElement = "()",
                            Elements = RecursionConvert(strTemp).Split(',').ToList()
                        };
                        break;
                }

                // Unknown switches are dropped, but their argument content is still converted and
                // kept.
                var strHead = iFirstIndex > 0 ? strCode.Substring(0, iFirstIndex) : "";
                var strEnd = iEndIndex < strCode.Length ? strCode.Substring(iEndIndex) : "";
                if (fb == null)
                {
                    return strHead + RecursionConvert(strTemp) + RecursionConvert(strEnd);
                }
                else
                {
                    return strHead + fb + RecursionConvert(strEnd);
                }
            }
        }

        /// <summary>
        /// Returns the text inside the first balanced bracket group at or after iStartIndex,
        /// without the outer brackets; iEndIndex is set just past the closing ")". Brackets escaped
        /// by a backslash are not counted.
        /// </summary>
        public static string MatchFormulaContent(string strCode, int iStartIndex, out int iEndIndex)
        {
            int iLength = strCode.Length;
            // When no group closes, iEndIndex stays at the string length.
            iEndIndex = iLength;
            if (iStartIndex > iLength - 1)
            {
                return "";
            }
            else
            {
                int iNestedIndex = iStartIndex;
                int iBracketNum = 0;
                char[] arrCode = strCode.ToCharArray(0, strCode.Length);
                for (int i = iStartIndex; i < iLength; i++)
                {
                    if (arrCode[i] == '(')
                    {
                        if ((i > 0 && arrCode[i - 1] != '\\') || i == 0)
                        {
                            if (iBracketNum == 0)
                            {
                                iNestedIndex = i;
                            }
                            iBracketNum++;
                        }
                        continue;
                    }
                    if (arrCode[i] == ')')
                    {
                        if ((i > 0 && arrCode[i - 1] != '\\') || i == 0)
                        {
                            iBracketNum--;
                            if (iBracketNum == 0)
                            {
                                iEndIndex = i + 1;
                                break;
                            }
                        }
                        continue;
                    }
                }
                // Example: for "(a(b))" starting at 0, iEndIndex is 6 and the result is "a(b)".
                return strCode.Substring(iNestedIndex, iEndIndex - 1 - iNestedIndex).Remove(0, 1);
            }
        }

    }
}
