/*
 * Models one parsed EQ switch, with its switch text, element strings and scratch text, and renders
 * it as linear text in ToString. The converter fills CorrespondSwitch and Elements and then calls
 * ToString, which picks a layout by switch. A fraction becomes a/b, and a root uses √, ∛ or ∜, or
 * else √(index&radicand). A bracket group is wrapped in brackets, \al becomes a subscript and
 * superscript pair, and any other switch is written as the switch followed by its first two
 * elements. Spaces and \eq are removed from every result.
 */
using System.Collections.Generic;
using System.Linq;

namespace IxbeRa.DocxToQuestion
{
    /// <summary>
    /// 数式
    /// </summary>
    public class FormulaBase
    {
        #region consts

        /// <summary>
        /// Switch strings as they appear in field code; the public ones are those the converter
        /// compares against.
        /// </summary>
        private const string ConstArray = "\\a"; // 阵列
        public const string ConstAlignLeft = "\\al"; // 对齐 left
        private const string ConstAlignCenter = "\\ac"; // 对齐 center
        private const string ConstAlignRight = "\\ar"; // 对齐 right
        private const string ConstColumn = "\\co"; // 列
        public const string ConstBrackets = "\\b"; // 括住
        public const string ConstBracketLeft = "\\lc\\"; // 左括号
        public const string ConstBracketRight = "\\rc\\"; // 右括号
        private const string ConstBothCorner = "\\bc"; // 两角
        public const string ConstFraction = "\\f"; // 分数
        private const string ConstIntegration = "\\i"; // 积分
        private const string ConstInteRight = "\\in"; // 定积分
        private const string ConstSum = "\\su"; // 求和
        private const string ConstProduct = "\\pr"; // 求积
        private const string ConstList = "\\l"; // 列表
        public const string ConstRoot = "\\r"; // 根号
        private const string ConstScript = "\\s"; // 上下标
        private const string ConstSuperScript = "\\up"; // 上标
        private const string ConstSubScript = "\\do"; // 下标
        private const string ConstFrame = "\\x"; // 方框 
        private const string ConstLeftFrame = "\\le"; // 左线
        private const string ConstRightFrame = "\\ri"; // 右线
        private const string ConstTopFrame = "\\to"; // 上线
        private const string ConstBottomFrame = "\\bo"; // 下线

        /// <summary>
        /// Used when the root index is exactly "2", "3" or "4".
        /// </summary>
        private const char ConstCharRoot2 = '√';//Definition of root 2 character
        private const char ConstCharRoot3 = '∛';//Definition of root 3 character
        private const char ConstCharRoot4 = '∜';//Definition of root 4 character

        #endregion
        private string _defaultElement;//默认值，主要针对根号

        public override string ToString()
        {
            string result = string.Empty;
            switch (CorrespondSwitch)
            {
                // Needs two elements, since reading the second one throws when it is missing. Each
                // side is bracketed when it contains an operator, so ["a+1","b"] gives (a+1)/b.
                case ConstFraction://分数
                    result = string.Format("{0}/{1}", FormulaElement.FormulaToSafeFormat(_elements[0]),
                        FormulaElement.FormulaToSafeFormat(_elements[1]));
                    break;

                case ConstRoot://根号
                    {
                        // A root without an index, such as ["x"] from \r(x), gets "2" inserted in
                        // front, and an empty index from \r(,x) becomes "2"; both change Elements
                        // itself, so later calls see two elements.
                        if (_elements.Count < 2)
                        {
                            _elements.Insert(0, "2");
                        }
                        if (string.IsNullOrEmpty(_elements[0]))
                        {
                            _elements[0] = "2";
                        }

                        //整数
                        if (_elements[0] == "2")
                        {
                            result = string.Format("{0}({1})", ConstCharRoot2, _elements[1]);
                            break;
                        }
                        if (_elements[0] == "3")
                        {
                            result = string.Format("{0}({1})", ConstCharRoot3, _elements[1]);
                            break;
                        }
                        if (_elements[0] == "4")
                        {
                            result = string.Format("{0}({1})", ConstCharRoot4, _elements[1]);
                            break;
                        }
                        //字符
                        result = string.Format("{0}({1}&{2})", ConstCharRoot2, FormulaElement.FormulaToSafeFormat(_elements[0]), FormulaElement.FormulaToSafeFormat(_elements[1]));

                    }
                    break;
                case ConstBrackets://包括
                    {
                        string tmpRet = FormulaElement.FormulaToSafeFormat(_elements[0]);
                        // Wrapped unless the formatted text already starts with ( and ends with ):
                        // "x" becomes "(x)", while "x+1" is bracketed once by FormulaToSafeFormat
                        // and kept as it is.
                        if (!tmpRet.StartsWith("(") || !tmpRet.EndsWith(")"))
                            result = "(" + tmpRet + ")";
                        else
                            result = tmpRet;
                    }
                    break;
                case "\\al":
                    // Needs two elements and writes the second as subscript and the first as
                    // superscript: ["a","b"] gives _b^a; with fewer elements the result is empty.
                    if (_elements.Count >= 2)
                        result = "_" + FormulaElement.FormulaToSafeFormat(_elements[1]) + "^" + FormulaElement.FormulaToSafeFormat(_elements[0]);
                    break;
                default://所有后端支持
                    // Elements are joined without FormulaToSafeFormat, and fewer than two elements
                    // make the index throw.
                    result = CorrespondSwitch + "(" + _elements[0] + "," + _elements[1] + ")";
                    break;
            }
            // Removes any \eq left over and every space from whichever layout was chosen, so "a +
            // b" ends up as "a+b".
            result = result.Replace("\\eq", "");
            return result.Replace(" ", "");
        }

        /// <summary>
        /// 元素数量
        /// </summary>
        public int ElementNum { get; set; }
        /// <summary>
        /// 公式名称
        /// </summary>
        public string FormulaName { get; set; }
        /// <summary>
        /// 对应转换标识
        /// </summary>
        public string CorrespondSwitch { get; set; }

        /// <summary>
        /// 2015年03月25日增加
        /// 当元素没有解析出来时，则启用默认值
        /// </summary>
        public string DefaultElement
        {
            get
            {
                return _defaultElement;
            }
            set
            {
                _defaultElement = value;
            }
        }

        private List<string> _switchDecorators = new List<string>(); // 开关描述符

        public List<string> SwitchDecorators
        {
            // A null assigned through the setter is replaced by a new empty list on the next read.
            get { return _switchDecorators ?? (_switchDecorators = new List<string>()); }
            set { _switchDecorators = value; }
        }

        /// <summary>
        /// 公式元素
        /// </summary>
        private List<string> _elements = new List<string>();

        public List<string> Elements
        {
            // As with SwitchDecorators, a null set here becomes an empty list on the next read.
            get { return _elements ?? (_elements = new List<string>()); }
            set { _elements = value; }
        }

        /// <summary>
        /// 临时字符串
        /// </summary>
        public string TempString { get; set; }
    }
}
