/*
 * Turns the text of a Word EQ field code into linear math text. Dear is the entry point: it maps
 * full-width and private-use characters to ASCII, strips the \eq and \o switches and anything
 * before the first remaining backslash, writes powers with a caret, and passes the result to
 * RecursionConvert. RecursionConvert takes the first switch and uses MatchFormulaContent to cut
 * out its balanced bracket argument. It converts that argument and the remaining text recursively,
 * rendering \f, \r, \b and \al through FormulaBase.ToString. Convert is a separate one-pass parser
 * that handles only \f and \r, and Dear does not call it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace IxbeRa.DocxToQuestion
{
    public class EquationFieldConverter
    {
        /// <summary>
        /// Maps full-width *, +, - and / to ASCII, and the private-use characters U+F028 and U+F029
        /// to ( and ); the full-width comma and full stop are listed but left unchanged.
        /// </summary>
        private static string ReplaceUnknowChars(string text)
        {
            char[] del = text.ToCharArray();
            for (int i = 0; i < del.Length; i++)
            {
                switch (del[i])
                {
                    case '，':
                    case '．':
                        break;
                    case '＊':
                        del[i] = '*';
                        break;
                    case '＋':
                        del[i] = '+';
                        break;
                    case '－':
                        del[i] = '-';
                        break;
                    case '／':
                        del[i] = '/';
                        break;
                    case '\uF028':
                        del[i] = '(';
                        break;
                    case '\uF029':
                        del[i] = ')';
                        break;
                    default:
                        break;
                }
            }
            return new string(del);
        }

        /// <summary>
        /// Returns null when the text has no lowercase "eq" (the search is ordinal, so "EQ" fails)
        /// or no backslash is left after stripping. Example: "eq \f(a2,b)" is cut to "\f(a2,b)",
        /// becomes "\f(a^2,b)", and RecursionConvert renders "a^2/b".
        /// </summary>
        public static string Dear(string filed)//处理域代码
        {
            string result = ReplaceUnknowChars(filed).Trim(' ');
            if (result.IndexOf("eq", StringComparison.Ordinal) < 0) return null;
            result = result.Replace("\\eq", "");
            result = result.Replace("\\o", "");
            //去掉前面的杂乱垃圾数据
            int startIndex = result.IndexOf('\\');
            if (startIndex < 0) return null;
            // Everything before the first backslash is dropped, including a leading "eq" that has
            // no backslash.
            result = result.Substring(startIndex);

            //提取指数幂
            Regex rexPow = new Regex(@"[a-zA-Z][2-9]");
            result = rexPow.Replace(result, new MatchEvaluator(MatchEvaluatorFactorial));
            // Undoes the caret the rule above puts after trigonometric names: "sin2x" first
            // becomes "sin^2x" and then "sin2x" again.
            result = result.Replace("sin^", "sin");
            result = result.Replace("cos^", "cos");
            result = result.Replace("tan^", "tan");
            result = result.Replace("cot^", "cot");
            result = result.Replace("sec^", "sec");
            result = result.Replace("csc^", "csc");
            // Only squares and cubes after a closing bracket are rewritten, because the letter
            // rule above does not match a bracket before the digit.
            result = result.Replace(")2", ")^2");      
            result = result.Replace(")3", ")^3");
            return RecursionConvert(result);
        }

        /// <summary>
        /// The pattern always matches exactly two characters, so the length check always passes and
        /// the result is letter, caret, digit.
        /// </summary>
        private static string MatchEvaluatorFactorial(Match match)
        {
            char[] arr = match.Value.ToCharArray();
            if (arr.Length == 2)//不允许有其他情况，做简单判断
                return string.Format("{0}^{1}", arr[0], arr[1]);
            return match.Value;
        }
        /// <summary>
        /// 行求解算法，适合只有一种格式情况
        /// </summary>
        /// <param name="strCode"></param>
        /// <returns></returns>
        public static string Convert(string strCode)
        {
            Stack<FormulaBase> fStack = new Stack<FormulaBase>();
            int leftBrackets = 0;//左括号出现的次数
            Stack<int> openDepths = new Stack<int>();
            char[] cArrStr = strCode.ToCharArray(0, strCode.Length);
            string sCache = string.Empty;

            for (int i = 0; i < strCode.Length; i++)
            {
                if (cArrStr[i] == '\\')
                {
                    if (!string.IsNullOrEmpty(sCache) && fStack.Count > 0)
                    {
                        // Text read so far belongs to the enclosing formula, if there is one.
                        fStack.Peek().TempString += sCache; //将当前最新的数式，存放到临时变量，等待下一个区域解析完毕，再加入到数式中
                        sCache = string.Empty;
                    }
                    // i++ below skips the switch letter; a backslash at the end stays as text.
                    string strSwitch = strCode.Substring(i, Math.Min(2, strCode.Length - i));
                    switch (strSwitch)
                    {
                        case FormulaBase.ConstFraction:
                            fStack.Push(new FormulaBase { CorrespondSwitch = strSwitch, ElementNum = 2, FormulaName = "分数" });
                            i++;
                            continue;
                        case FormulaBase.ConstRoot:
                            fStack.Push(new FormulaBase { CorrespondSwitch = strSwitch, ElementNum = 2, FormulaName = "根号", DefaultElement = "2" });
                            i++;
                            continue;
                    }
                }

                if (cArrStr[i] == '(')
                {
                    leftBrackets++;
                    // This bracket starts the newest formula's argument list; its depth is
                    // recorded so the matching ')' can be recognised.
                    if (fStack.Count > openDepths.Count)
                    {
                        sCache = string.Empty;
                        openDepths.Push(leftBrackets);
                        continue;
                    }
                }

                if (cArrStr[i] == ')')
                {
                    // A ')' that is not at the recorded depth of the innermost open formula is
                    // ordinary text.
                    if (openDepths.Count == 0 || openDepths.Peek() != leftBrackets)
                    {
                        leftBrackets--;
                        sCache = sCache + cArrStr[i].ToString();
                        continue;
                    }
                    openDepths.Pop();
                    FormulaBase formula = fStack.Peek();
                    // Text saved before a nested formula started goes in front of what followed
                    // it, so the argument list is rebuilt in order.
                    if (!string.IsNullOrEmpty(formula.TempString))
                    {
                        sCache = fStack.Peek().TempString + sCache;
                    }
                    string[] arr = sCache.Split(',');
                    sCache = string.Empty;
                    switch (formula.CorrespondSwitch)
                    {
                        case FormulaBase.ConstFraction:
                        case FormulaBase.ConstRoot:
                            formula.Elements = arr.ToList();
                            FormulaBase member = formula;
                            fStack.Pop();
                            if (fStack.Count > 0)
                            {
                                fStack.Peek().TempString += member.ToString();
                            }
                            else
                            {
                                return member.ToString();
                            }
                            break;
                    }
                    sCache = string.Empty;
                    leftBrackets--;
                    continue;
                }
                sCache = sCache + cArrStr[i].ToString();
            }
            // Reached only when no outermost formula closed, including input with no \f or \r at
            // all.
            return strCode;
        }

        /// <summary>
        /// 递归算法，通过括号配对技术，完整的解析所有方程式。
        /// </summary>
        /// <param name="strCode"></param>
        /// <returns></returns>
        public static string RecursionConvert(string strCode)
        {
            if (string.IsNullOrEmpty(strCode))
            {
                return "";//如果字符串长度等于0，则直接返回，为后续代码减少负担
            }
            //提取第一个平行接地之间的方程式
            int iSwitchIndex = strCode.IndexOf('\\');
            if (iSwitchIndex == -1)
            {
                return strCode;//如果无论有没无解析标识则直接返回
            }

            int iEndIndex;
            // A switch is the backslash and the next character; if the character after that is a
            // letter, it joins the switch, so "\al(" reads as "\al" and the argument search starts
            // one place later.
            string strSwitch = strCode.Substring(iSwitchIndex, Math.Min(2, strCode.Length - iSwitchIndex));
            // A blank stands in when nothing follows the two-character switch.
            char cAlignmentoruniversalframebrasket = iSwitchIndex + 2 < strCode.Length ? strCode[iSwitchIndex + 2] : ' ';
            int iExpressionStartIndex = 2;
            //如果是大写则需要连续判断两位
            if (cAlignmentoruniversalframebrasket >= 'A' && cAlignmentoruniversalframebrasket <= 'Z' || cAlignmentoruniversalframebrasket >= 'a' && cAlignmentoruniversalframebrasket <= 'z')
            {
                strSwitch += strCode[iSwitchIndex + 2];
                iExpressionStartIndex = 3;
            }
            
            //前一个符合标识到后一个平行接地+1
            //找到标识之后的第一个平行接地的平衡匹配结果，判断匹配内容是否存在子类公式
            string strExpression = MatchFormulaContent(strCode, iSwitchIndex + iExpressionStartIndex, out iEndIndex);

            // Only these four switches produce a FormulaBase. Each element list comes from
            // converting the argument first and then splitting it on commas, so \r(3,x) gives
            // ["3","x"] and renders as ∛(x).
            FormulaBase fFormula = null;
            switch (strSwitch)
            {
                //需要进行多个才可以
                case FormulaBase.ConstFraction:
                    fFormula = new FormulaBase();
                    fFormula.CorrespondSwitch = strSwitch;
                    fFormula.ElementNum = 2;
                    fFormula.FormulaName = "分数";
                    fFormula.Elements = RecursionConvert(strExpression).Split(',').ToList();
                    break;
                case FormulaBase.ConstRoot:
                    fFormula = new FormulaBase();
                    fFormula.CorrespondSwitch = strSwitch;
                    fFormula.ElementNum = 2;
                    fFormula.FormulaName = "根号";
                    fFormula.DefaultElement = "2";
                    fFormula.Elements = RecursionConvert(strExpression).Split(',').ToList();
                    break;
                //直接输出
                case FormulaBase.ConstBrackets:
                    fFormula = new FormulaBase();
                    fFormula.CorrespondSwitch = strSwitch;
                    fFormula.ElementNum = 1;
                    fFormula.FormulaName = "括号";
                    fFormula.DefaultElement = "()";
                    fFormula.Elements = RecursionConvert(strExpression).Split(',').ToList();
                    break;
                case FormulaBase.ConstAlignLeft:
                    fFormula = new FormulaBase();
                    fFormula.CorrespondSwitch = strSwitch;
                    fFormula.ElementNum = 2;
                    fFormula.DefaultElement = "()";
                    fFormula.Elements = RecursionConvert(strExpression).Split(',').ToList();
                    break;
            }
            // MatchFormulaContent leaves iEndIndex one past the closing bracket, or at the text
            // length when no pair balanced, in which case no remaining text is converted.
            string strPrefix = iSwitchIndex > 0 ? strCode.Substring(0, iSwitchIndex) : "";
            string strLastfix = iEndIndex < strCode.Length ? strCode.Substring(iEndIndex) : "";
            if (fFormula != null)
            {
                return strPrefix + fFormula.ToString() + RecursionConvert(strLastfix);
            }
            // For any other switch, the switch and its brackets are dropped and only the converted
            // argument is kept: "\x(a)+1" gives "a+1".
            return strPrefix + RecursionConvert(strExpression) + RecursionConvert(strLastfix);
        }


        /// <summary>
        /// Returns the text inside the first balanced bracket pair found from iStartIndex on, and
        /// sets iEndIndex just past its closing bracket. Brackets preceded by a backslash, as in
        /// \lc\(, are neither counted nor chosen. Example: for "\f(1,2)+3" from index 2, the pair
        /// spans indexes 2 to 6, so the result is "1,2" and iEndIndex is 7.
        /// </summary>
        public static string MatchFormulaContent(string strCode, int iStartIndex, out int iEndIndex)
        {
            int iStrLength = strCode.Length;
            iEndIndex = iStrLength;

            // A start at or past the end gives an empty argument and leaves iEndIndex at the
            // length.
            if (iStartIndex > iStrLength - 1)
            {
                return "";
            }
            int iBracesStart = iStartIndex;
            int i = 0;
            char[] cArrStr = strCode.ToCharArray(0, strCode.Length);

            //开始查找匹配结果
            for (int index = iStartIndex; index < iStrLength; index++)
            {
                if (cArrStr[index] == '(')
                {
                    //如果左公用架构的前一个为平行，则不为引用的架结果--平行是需要引用的一种格式，公用架构不是需要引用的内容
                    if ((index > 0 && cArrStr[index - 1] != '\\') || index == 0)
                    {
                        if (i == 0)
                        {
                            iBracesStart = index;
                        }
                        i++;
                    }
                    continue;
                }

                if (cArrStr[index] == ')')
                {
                    if ((index > 0 && cArrStr[index - 1] != '\\') || index == 0)
                    {
                        i--;
                        if (i == 0)
                        {
                            iEndIndex = index + 1;
                            break;
                        }
                    }
                }
            }
            // Takes the text from the opening bracket up to, but not including, the closing one,
            // then drops the opening bracket; if no pair balanced, iEndIndex is still the length
            // and the slice stops at the second-last character.
            return strCode.Substring(iBracesStart, iEndIndex - 1 - iBracesStart).Remove(0, 1);
        }
    }
}
