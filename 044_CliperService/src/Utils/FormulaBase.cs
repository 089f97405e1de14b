using System;
using System.Collections.Generic;
using System.Linq;

namespace CliperService.Utils
{
    /// <summary>
    /// One parsed EQ switch and its comma-separated arguments, rendered as linear text by ToString.
    /// </summary>
    public class FormulaBase
    {
        private const string ConstArray = "\\a";
        public const string ConstAlignLeft = "\\al";
        private const string ConstAlignCenter = "\\ac";
        private const string ConstAlignRight = "\\ar";
        private const string ConstColumn = "\\co";
        public const string ConstBrackets = "\\b";
        public const string ConstBracketLeft = "\\lc\\";
        public const string ConstBracketRight = "\\rc\\";
        private const string ConstBothCorner = "\\bc";
        public const string ConstFraction = "\\f";
        private const string ConstIntegration = "\\i";
        private const string ConstInteRight = "\\in";
        private const string ConstSum = "\\su";
        private const string ConstProduct = "\\pr";
        private const string ConstList = "\\l";
        public const string ConstRoot = "\\r";
        private const string ConstScript = "\\s";
        private const string ConstSuperScript = "\\up";
        private const string ConstSubScript = "\\do";
        private const string ConstFrame = "\\x";
        private const string ConstLeftFrame = "\\le";
        private const string ConstRightFrame = "\\ri";
        private const string ConstTopFrame = "\\to";
        private const string ConstBottomFrame = "\\bo";
        private const char ConstCharRoot2 = '√';
        private const char ConstCharRoot3 = '∛';
        private const char ConstCharRoot4 = '∜';
        private string _defaultElement;
        private List<string> _switchDecorators = new List<string>();
        private List<string> _elements = new List<string>();

        /// <summary>
        /// Spaces and any "\eq" remaining in the result are removed after formatting.
        /// </summary>
        public override string ToString()
        {
            var str = string.Empty;
            switch (CorrespondSwitch)
            {
                case ConstFraction:
                    // Each part is bracketed when it holds an operator, so "a+b,c" gives
                    // "(a+b)/c".
                    str = string.Format("{0}/{1}", _elements[0].FormulaToSafeFormat(), _elements[1].FormulaToSafeFormat());
                    break;
                case ConstBrackets:
                    var bracketValue = _elements[0].FormulaToSafeFormat();
                    // Brackets are added only when the value is not already wrapped in them.
                    if (!bracketValue.StartsWith("(") || !bracketValue.EndsWith(")"))
                    {
                        str = "(" + bracketValue + ")";
                    }
                    else
                    {
                        str = bracketValue;
                    }
                    break;
                case ConstRoot:
                    // A root with one argument gets index 2 inserted at the front, so "x" becomes
                    // "√(x)".
                    if (_elements.Count < 2)
                    {
                        _elements.Insert(0, "2");
                    }
                    if (string.IsNullOrEmpty(_elements[0]))
                    {
                        _elements[0] = "2";
                    }
                    // Indices 2, 3 and 4 map to their own root characters; any other index is
                    // written as "√(n&x)".
                    if (_elements[0] == "2")
                    {
                        str = string.Format("{0}({1})", ConstCharRoot2, _elements[1]);
                    }
                    else if (_elements[0] == "3")
                    {
                        str = string.Format("{0}({1})", ConstCharRoot3, _elements[1]);
                    }
                    else if (_elements[0] == "4")
                    {
                        str = string.Format("{0}({1})", ConstCharRoot4, _elements[1]);
                    }
                    else
                    {
                        str = string.Format("{0}({1}&{2})", ConstCharRoot2, _elements[0].FormulaToSafeFormat(), _elements[1].FormulaToSafeFormat());
                    }
                    break;
                case ConstAlignLeft:
                    if (_elements.Count >= 2)
                    {
                        // Written as a subscript followed by a superscript, with the second
                        // argument first; with fewer than two arguments the result is empty.
                        str = "_" + _elements[1].FormulaToSafeFormat() + "^" + _elements[0].FormulaToSafeFormat();
                    }
                    break;
                default:
                    // Throws when there are fewer than two elements.
                    str = CorrespondSwitch + "(" + _elements[0] + "," + _elements[1] + ")";

                    break;
            }
            str = str.Replace("\\eq", "");
            return str.Replace(" ", "");
        }

        public int ElementNum { get; set; }

        public string FormulaName { get; set; }

        public string CorrespondSwitch { get; set; }

        public string DefaultElement
        {
            get { return _defaultElement; }
            set { _defaultElement = value; }
        }

        public List<string> SwitchDecorators
        {
            // The getters rebuild the lists after a null was set, so callers never receive null.
            get { return _switchDecorators ?? (_switchDecorators = new List<string>()); }
            set { _switchDecorators = value; }
        }

        public List<string> Elements
        {
            get { return _elements ?? (_elements = new List<string>()); }
            set { _elements = value; }
        }

        public string TempString { get; set; }
    }
}
