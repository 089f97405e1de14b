/*
 * Turns Word equation field codes such as \f(a,b) and \r(3,x) into linear text such as a/b and
 * ∛(x). Convert walks the characters once. It keeps a stack of open formulas and a stack of
 * bracket depths. RecursionConvert instead finds the first switch, cuts out its bracket content
 * with MatchFormulaContent, and recurses on that content and on the text after it. Both build
 * FormulaBase objects whose Elements hold the comma-separated parts. FormulaBase.ToString renders
 * them, passing operands through FormulaToSafeFormat so that parts holding an operator get
 * brackets.
 */
using System.Collections.Generic;
using System.Linq;

namespace RalmeNix.QuestionImport.ViewModel.WordAnalyse
{
    public class EquationFieldConverter
    {
        /// <summary>
        ///     将域代码进行转换(使用Stack 可以添加当前类错误，主要在"\r"这个开关上面多层嵌套是容易出问题)
        ///     根据Blog说明，想要嵌套的强一点只能使用递归算法
        /// </summary>
        /// <param name="strCode"></param>
        /// <returns></returns>
        public static string Convert(string strCode)
        {
            // stackFormula holds switches whose closing ')' hasn't been seen yet. stackOpen holds
            // the bracket depth (iIndex) at which each switch's own '(' opened, so a ')' closes a
            // formula only when the top of stackOpen equals the current depth.
            var stackFormula = new Stack<FormulaBase>();
            var stackOpen = new Stack<int>();
            var iIndex = 0;

            var arrFieldCode = strCode.ToCharArray(0, strCode.Length);

            // strTemporary collects plain characters until a nested switch or a closing bracket
            // hands them to a formula.
            var strTemporary = string.Empty;

            for (var j = 0; j < strCode.Length; j++)
            {
                // 判断是否存在 符号开关
                if (arrFieldCode[j] == '\\')
                {
                    // 将现在暂存的字符串，添加到元素
                    if (!string.IsNullOrEmpty(strTemporary))
                    {
                        // Text gathered before a nested switch is parked on the enclosing
                        // formula's TempString and prepended when that formula closes. In
                        // \f(1+\r(x),2) the 1+ ends up ahead of √(x), giving (1+√(x))/2.
                        stackFormula.Peek().TempString += strTemporary;
                        strTemporary = string.Empty;
                    }

                    // Both recognised switches are two characters long, and the j++ in each case
                    // skips the switch letter. Any other backslash is kept as plain text, and the
                    // character after it goes through the collecting branch on the next pass.
                    switch (strCode.Substring(j, 2))
                    {
                        case "\\f": // 分数
                            stackFormula.Push(new FormulaBase
                            {
                                CorrespondSwitch = @"\f",
                                ElementNum = 2,
                                FormulaName = Language.LanguageFactory.LanguageKeys.QuestionImport_Fraction
                            });
                            j++;
                            break;
                        case "\\r": // 根式
                            stackFormula.Push(new FormulaBase
                            {
                                CorrespondSwitch = @"\r",
                                ElementNum = 2,
                                FormulaName = Language.LanguageFactory.LanguageKeys.QuestionImport_Root,
                                DefaultElement = "2"
                            });
                            j++;
                            break;
                        default:
                            strTemporary += arrFieldCode[j];
                            break;
                    }
                }
                    // 扩展点 可以在这里增加不同 域代码的支持
                else if (arrFieldCode[j] == '(') // 进入括号里面后，监听后面的所有开关
                {
                    // iIndex is the current bracket depth; every '(' raises it.
                    iIndex++;
                    // A '(' opens a switch's argument list only while some pushed switch has no
                    // depth on stackOpen yet; any other '(' stays in the text.
                    if (stackOpen.Count < stackFormula.Count)
                    {
                        // Anything before a switch's '(' (switch options, spaces) is dropped, so only bracket
                        // content becomes elements.
                        strTemporary = string.Empty; //  转换此记录，代表需要找出内容
                        stackOpen.Push(iIndex);
                    }
                    else
                    {
                        strTemporary += arrFieldCode[j];
                    }
                }
                else if (arrFieldCode[j] == ')' && stackOpen.Count > 0 && stackOpen.Peek() != iIndex)
                {
                    // A ')' whose depth differs from the top of stackOpen closes a plain inner
                    // bracket, so it stays in the text and the depth drops. For \f((a),b) the
                    // inner pair is kept and the result is (a)/b.
                    strTemporary += arrFieldCode[j];
                    iIndex--;
                }
                else if (arrFieldCode[j] == ')') // 退出括号 停止对后面域代码开关的监听
                {
                    // This ')' is at the depth recorded for the innermost switch, so it closes
                    // that formula.
                    var currentFormula = stackFormula.Peek();
                    // 如果符号下面还有符号的话，就拼在头
                    if (!string.IsNullOrEmpty(currentFormula.TempString))
                    {
                        strTemporary = stackFormula.Peek().TempString + strTemporary;
                    }
                    // Splitting on every comma gives the elements. For \f(a,b) that is [a, b],
                    // rendered as a/b.
                    var tempArray = strTemporary.Split(',');

                    strTemporary = string.Empty;

                    switch (currentFormula.CorrespondSwitch)
                    {
                        case @"\f":
                        case @"\r":
                            currentFormula.Elements = tempArray.ToList();
                            var currentData = currentFormula;

                            // A closed formula's rendered text is appended to the parent's
                            // TempString, so the parent treats it as part of its own content. When
                            // no parent remains, the outermost formula's text is returned at once,
                            // so \f(a,b)+c yields a/b.
                            stackFormula.Pop();
                            if (stackOpen.Count > 0) stackOpen.Pop();

                            if (stackFormula.Count > 0)
                            {
                                // //临存相加  用加号的原因是，并不是所有组件之前都有','号
                                stackFormula.Peek().TempString += currentData.ToString();
                            }
                            else
                            {
                                // 如果数据已经完结，就退出本层的解剖
                                return currentData.ToString();
                            }
                            break;
                    }
                    strTemporary = string.Empty;
                    // Closing a switch's bracket also lowers the depth, so the parent's own ')'
                    // matches its recorded depth again.
                    iIndex--;
                }
                else
                {
                    strTemporary += arrFieldCode[j]; // 采集循环
                }
            }
            // This is reached only when no outermost formula closed, for example on text with no
            // switch, and the input is then returned unchanged.
            return strCode;
        }

        /// <summary>
        ///     运用递归的算法，可以多层域代码进行转换，但是单层的域代码转换能力还不如使用Stack好。
        /// </summary>
        /// <param name="strCode"></param>
        /// <returns></returns>
        public static string RecursionConvert(string strCode)
        {
            // Empty or null input yields "", which also ends the recursion on the text after the
            // last switch.
            if (string.IsNullOrEmpty(strCode)) return "";

            // 找出该域代码中第一个域的开关。
            var indexStart = strCode.IndexOf('\\');

            // Text with no backslash is the base case and comes back unchanged.
            if (indexStart == -1) return strCode; // 如果没有发现域的开关，就直接退出

            // 开关替换识别域
            var strSwitch = strCode.Substring(indexStart, indexStart + 1 < strCode.Length ? 2 : 1);

            // Indexes two characters after the '\'; a blank stands in when the string ends first.
            var charTemp = indexStart + 2 < strCode.Length ? strCode[indexStart + 2] : ' ';
            // iMatch is where bracket matching starts, counted from the backslash.
            var iMatch = 2;
            // A letter right after the two-character switch extends it to three characters, as in
            // \al. Any other character, such as '(', leaves it at two, so \f(a,b) reads switch \f
            // and matching starts at index 2.
            if ((charTemp >= 'A' && charTemp <= 'Z') || (charTemp >= 'a' && charTemp <= 'z'))
            {
                strSwitch += strCode[indexStart + 2]; // 可以防止类似于\al这样有变动型的开关exit
                iMatch = 3;
            }

            int iEndIndex;

            // MatchFormulaContent returns the text inside the first balanced bracket pair after
            // the switch and sets iEndIndex just past its ')'.
            var strContent = MatchFormulaContent(strCode, indexStart + iMatch, out iEndIndex);

            FormulaBase formulaGetOut = null;

            // Each case recurses into the content before splitting on commas, so nested switches
            // are already rendered. For \f(\r(x),2) the content \r(x),2 becomes √(x),2, splits
            // into [√(x), 2], and renders as √(x)/2.
            switch (strSwitch) // 扩展了支持的切换域
            {
                case @"\f":
                    formulaGetOut = new FormulaBase
                    {
                        CorrespondSwitch = strSwitch,
                        ElementNum = 2,
                        FormulaName = Language.LanguageFactory.LanguageKeys.QuestionImport_Fraction,
                        Elements = RecursionConvert(strContent).Split(',').ToList()
                    };
                    break;

                case @"\r":
                    formulaGetOut = new FormulaBase
                    {
                        CorrespondSwitch = strSwitch,
                        ElementNum = 2,
                        FormulaName = Language.LanguageFactory.LanguageKeys.QuestionImport_Root,
                        DefaultElement = "2",
                        Elements = RecursionConvert(strContent).Split(',').ToList()
                    };
                    break;

                case @"\b":
                    formulaGetOut = new FormulaBase
                    {
                        CorrespondSwitch = strSwitch,
                        ElementNum = 1,
                        FormulaName = GlobalLanguage.LanguageFactory.GetStringByKey("QuestionImport_Brackets"),
                        DefaultElement = "()",
                        Elements = RecursionConvert(strContent).Split(',').ToList()
                    };
                    break;

                case @"\al": //对齐方式
                    formulaGetOut = new FormulaBase
                    {
                        CorrespondSwitch = strSwitch,
                        ElementNum = 2,
                        DefaultElement = "()",
                        Elements = RecursionConvert(strContent).Split(',').ToList()
                    };
                    break;
            }


            // Trace for x+\f(a,b)+y: the switch is at index 2 and the content a,b ends with
            // iEndIndex 9. So strBefore is x+, strAfter is +y, and the result is x+a/b+y. For a
            // switch with no case, the switch itself is dropped and only its converted bracket
            // content stays in place.
            var strBefore = indexStart > 0 ? strCode.Substring(0, indexStart) : "";
            var strAfter = iEndIndex < strCode.Length ? strCode.Substring(iEndIndex) : "";

            return formulaGetOut != null
                ? // 不断 切出 中间的字符串
                strBefore + formulaGetOut + RecursionConvert(strAfter)
                : strBefore + RecursionConvert(strContent) + RecursionConvert(strAfter);
        }

        /// <summary>
        ///     根据左右一一匹配的方式，匹配出"("和")"中的内容
        /// </summary>
        /// <param name="strCode">匹配的字符</param>
        /// <param name="iStartIndex"> 开始位置</param>
        /// <param name="iEndIndex">输出匹配该位置的结束符</param>
        /// <returns></returns>
        public static string MatchFormulaContent(string strCode, int iStartIndex, out int iEndIndex)
        {
            var strLength = strCode.Length;
            // iEndIndex defaults to the string length, which is what callers get when the start is
            // out of range, no '(' appears, or the brackets never balance.
            iEndIndex = strLength;

            if (iStartIndex > strLength - 1)
            {
                return "";
            }

            var iMatchStartIndex = iStartIndex; // 确定开始的位置"("

            var iBracketsIndex = 0; // 匹配括号的数目
            var blnFound = false;

            var arrCharCode = strCode.ToCharArray(0, strCode.Length);

            for (var i = iStartIndex; i < strLength; i++)
            {
                if (arrCharCode[i] == '(')
                {
                    if ((i > 0 && arrCharCode[i - 1] != '\\') || i == 0)
                    // 方式格式\(这种情况，有转移字符开关\，所以\后面的括号忽略
                    {
                        // Only the first unescaped '(' met at depth zero marks the start; later
                        // ones just raise the depth.
                        if (iBracketsIndex == 0)
                        {
                            iMatchStartIndex = i;
                            blnFound = true;
                        }
                        iBracketsIndex++;
                    }
                }

                else if (arrCharCode[i] == ')')
                {
                    // 匹配成功的判据＝＝0
                    if ((i > 0 && arrCharCode[i - 1] != '\\') || i == 0)
                    {
                        iBracketsIndex--;
                        // The pair is complete when the depth falls back to zero, and iEndIndex
                        // then points one past the ')'.
                        if (iBracketsIndex == 0)
                        {
                            iEndIndex = i + 1;
                            break;
                        }
                    }
                }
            }
            // Drops the opening '(' and the closing ')'. For "\f(a,(b))" from index 2 this returns
            // "a,(b)". If no '(' is found, the text from the start index is returned as is.
            if (!blnFound) return strCode.Substring(iStartIndex);
            return strCode.Substring(iMatchStartIndex, iEndIndex - 1 - iMatchStartIndex).Remove(0, 1);
        }
    }

    /// <summary>
    ///     域类型的基本数据
    /// </summary>
    public class FormulaBase
    {
        private string _defaultElement;
        private List<string> _elements = new List<string>();
        private List<string> _switchDecorators = new List<string>();
        /// <summary>
        /// These are switch texts as they appear in field codes. ToString matches four of them:
        /// fraction, brackets, root and left align.
        /// </summary>
        private const string ConstArray = @"\a";
        public const string ConstAlignLeft = @"\al";
        private const string ConstAlignCenter = @"\ac";
        private const string ConstAlignRight = @"\ar";
        private const string ConstColumn = @"\co";
        public const string ConstBrackets = @"\b";
        public const string ConstBracketLeft = @"\lc\";
        public const string ConstBracketRight = @"\rc\";
        private const string ConstBothCorner = @"\bc";
        public const string ConstFraction = @"\f";
        private const string ConstIntegration = @"\i";
        private const string ConstInteRight = @"\in";
        private const string ConstSum = @"\su";
        private const string ConstProduct = @"\pr";
        private const string ConstList = @"\l";
        public const string ConstRoot = @"\r";
        private const string ConstScript = @"\s";
        private const string ConstSuperScript = @"\up";
        private const string ConstSubScript = @"\do";

        private const string ConstFrame = @"\x";
        private const string ConstLeftFrame = @"\le";
        private const string ConstRightFrame = @"\ri";
        private const string ConstTopFrame = @"\to";
        private const string ConstBottomFrame = @"\bo";

        /// <summary>
        /// These are the root signs used for index 2, 3 and 4.
        /// </summary>
        private const char ConstCharRoot2 = '√';
        private const char ConstCharRoot3 = '∛';
        private const char ConstCharRoot4 = '∜';


        /// <summary>
        /// Renders according to CorrespondSwitch, then strips every \eq and every space from the
        /// result. So a fraction with elements " a " and " b " still gives a/b.
        /// </summary>
        public override string ToString()
        {
            var strConver = string.Empty;

            switch (CorrespondSwitch)
            {
                // A fraction renders as first/second, each part bracketed by FormulaToSafeFormat
                // when it holds an operator, so [a+b, c] becomes (a+b)/c.
                case ConstFraction:
                    strConver = string.Format("{0}/{1}", _elements[0].FormulaToSafeFormat(),
                        _elements[1].FormulaToSafeFormat());
                    break;
                // The first element is wrapped in parentheses unless it already starts with '('
                // and ends with ')'. So x gives (x), while a+b, already bracketed by
                // FormulaToSafeFormat, stays (a+b).
                case ConstBrackets:
                {
                    var strCurrent = _elements[0].FormulaToSafeFormat();
                    strConver = strCurrent.StartsWith("(") && strCurrent.EndsWith(")") ? strCurrent : "(" + strCurrent + ")";
                    break;
                }
                case ConstRoot:
                {
                    // A root with one element has no index, so "2" is inserted in front, which
                    // changes Elements itself. An empty index is likewise set to "2".
                    if (_elements.Count < 2)
                    {
                        _elements.Insert(0, "2");
                    }

                    if (string.IsNullOrEmpty(_elements[0]))
                    {
                        _elements[0] = "2";
                    }


                    // Index 2, 3 and 4 use √, ∛ and ∜ with the radicand as it is. Any other index
                    // renders as √(index&radicand), so [5, x] gives √(5&x).
                    if (_elements[0] == "2")
                    {
                        strConver = string.Format("{0}({1})", ConstCharRoot2, _elements[1]);
                    }
                    else if (_elements[0] == "3")
                    {
                        strConver = string.Format("{0}({1})", ConstCharRoot3, _elements[1]);
                    }
                    else if (_elements[0] == "4")
                    {
                        strConver = string.Format("{0}({1})", ConstCharRoot4, _elements[1]);
                    }
                    else
                    {
                        strConver = string.Format("{0}({1}&{2})", ConstCharRoot2, _elements[0].FormulaToSafeFormat(),
                            _elements[1].FormulaToSafeFormat());
                    }
                    break;
                }
                // Left align writes the second element as a subscript and the first as a
                // superscript, so [2, 1] gives _1^2. With fewer than two elements the result is
                // empty.
                case ConstAlignLeft:
                    if (_elements.Count >= 2)
                    {
                        strConver = "_" + _elements[1].FormulaToSafeFormat() + "^" + _elements[0].FormulaToSafeFormat();
                    }
                    break;
                // Any other switch is written back as switch(first,second) from the two raw
                // elements.
                default:
                    strConver = CorrespondSwitch + "(" + _elements[0] + "," + _elements[1] + ")";
                    break;
            }
            strConver = strConver.Replace(@"\eq", "");
            return strConver.Replace(" ", "");
        }

        /// <summary>
        ///     开关
        /// </summary>
        public int ElementNum { get; set; }

        /// <summary>
        ///     限定域的名称说明，在域中的作用名称
        /// </summary>
        public string FormulaName { get; set; }

        /// <summary>
        ///     对开关的说明
        /// </summary>
        public string CorrespondSwitch { get; set; }

        /// <summary>
        ///     默认元素，没有功能具体的转换分析
        /// </summary>
        public string DefaultElement
        {
            get { return _defaultElement; }
            set { _defaultElement = value; }
        }

        /// <summary>
        ///     附加输入的开关参数
        /// </summary>
        public List<string> SwitchDecorators
        {
            // The getter recreates the list when it was set to null, so the property never returns
            // null.
            get { return _switchDecorators ?? (_switchDecorators = new List<string>()); }
            set { _switchDecorators = value; }
        }

        /// <summary>
        ///     元素集合
        /// </summary>
        public List<string> Elements
        {
            // Elements gets the same null replacement as SwitchDecorators.
            get { return _elements ?? (_elements = new List<string>()); }
            set { _elements = value; }
        }

        /// <summary>
        ///     暂存联级域包含的字符串
        /// </summary>
        public string TempString { get; set; }
    }

    /// <summary>
    /// Normalises one formula operand so it can sit inside a fraction or root without changing
    /// meaning.
    /// </summary>
    public static class FormulaElement
    {
        /// <summary>
        /// These are the operators whose presence makes an operand need brackets.
        /// </summary>
        private static readonly char[] ArrOpr = { '+', '-', '*', '/' };

        /// <summary>
        /// Returns true only when the opening '(' is closed by the final character. Depth is
        /// tracked over all but the last character, and the method returns false as soon as the
        /// depth reaches zero. So ((a)+b) is whole, while (a)+(b) is not, because the depth hits
        /// zero at index 2.
        /// </summary>
        private static bool IsWholeBracketed(string strCode)
        {
            if (!strCode.StartsWith("(") || !strCode.EndsWith(")")) return false;
            var iDepth = 0;
            for (var i = 0; i < strCode.Length - 1; i++)
            {
                if (strCode[i] == '(') iDepth++;
                else if (strCode[i] == ')' && --iDepth == 0) return false;
            }
            return true;
        }

        /// <summary>
        ///     公式编辑器(word和
        /// </summary>
        /// <param name="strCode"></param>
        /// <returns></returns>
        public static string FormulaToSafeFormat(this string strCode)
        {
            // An operand already enclosed as a whole is returned unchanged, full-width operators
            // included.
            if (IsWholeBracketed(strCode))
            {
                return strCode;
            }

            var arrStr = strCode.ToCharArray();

            // Full-width ＊＋－／ are mapped to ASCII before the operator test, so a＋b becomes (a+b).
            for (var i = 0; i < arrStr.Length; i++)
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

            var strEnd = new string(arrStr);

            // FirstOrDefault yields '\0' when the operator is absent, so any +, -, * or / brackets
            // the whole operand. So -5 becomes (-5), while 2x stays 2x.
            return ArrOpr.Any(opr => arrStr.FirstOrDefault(c => c == opr) != 0) ? "(" + strEnd + ")" : strEnd;
        }
    }
}
