/*
 * Loads the text-marking rules from Rules.xml once, into static collections that ParagraphMark and
 * MarkService read. These are pattern lists per mark type for normal and question text, range
 * rules with one optional child rule each, and three question-type rule sets for choice, judge and
 * blank. It also supplies the keyword helpers that MarkService uses to classify questions. All of
 * this state is shared across the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MelroRex.LaunchUtils;
using System.Xml;
using System.IO;

namespace IxbeRa.CliperService
{
    public static class PattCollection
    {
        /// <summary>
        /// Set only after every section has loaded, so an exception partway through leaves it
        /// false.
        /// </summary>
        private static bool hasLoaded = false;
        //有关于普通标识的集合
        /// <summary> 
        /// 普通标识的集合，此key为标记标识，List为规则集合
        /// </summary>
        static public Dictionary<MarkType, List<string>> NomalMarkTypePattDic = new Dictionary<MarkType, List<string>>();

        /// <summary>
        /// 习题标识的集合，此key为标记标识，List为规则集合
        /// </summary>
        static public Dictionary<MarkType, List<string>> QuesMarkTypePattDic = new Dictionary<MarkType, List<string>>();

        /// <summary>
        /// 大节点规则集合
        /// </summary>
        static public List<RangePatt> RangePatts = new List<RangePatt>();


        /// <summary>
        /// 选择题规则集合
        /// </summary>
        public static QueTypePatt ChoicePatt = new QueTypePatt();

        /// <summary>
        /// 填空题规则集合
        /// </summary>
        public static QueTypePatt BlankPatt = new QueTypePatt();

        /// <summary>
        /// 判断题规则集合
        /// </summary>
        public static QueTypePatt JudgePatt = new QueTypePatt();
  
        /// <summary>
        /// 得到标识类型对应的正则字符串
        /// </summary>
        /// <param name="markType"></param>
        /// <returns></returns>
        public static string GetPattByMarkType(MarkType markType)
        {
            // Matches strings produced by ParagraphMark.pMarDNA for one type. Values cannot contain
            // "@", and positions may be negative.
            return string.Format(@"p\d+_{0}_@V[^@]*@V_@S[\-\d]+@S_@E[\-\d]+@E_@D[\-\d]+@D", markType.ToString().Substring(0, 4));
        }

        /// <summary>
        /// 初始化标识规则
        /// </summary>
        public static void InitMarkPatts()
        {
            // Repeat calls return at once, so rules edited in the file are not reread in the same
            // process.
            if (hasLoaded)
            {
                return;
            }
            string path = Path.Combine(HelpUntils.CURRENT_PATH, "Rules.xml");
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, loading does not fetch external entities or DTDs.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(path);
            foreach (XmlElement xnMarkType in xmlDoc.SelectNodes("//Root//TextRules//NormalText//Rule"))
            {
                string markType = xnMarkType.Attributes["id"].InnerText;
                string pattStr = xnMarkType.GetElementsByTagName("PattStr")[0].InnerText;
                if (!string.IsNullOrEmpty(markType) && !string.IsNullOrEmpty(pattStr))
                {
                    pattStr = pattStr.Trim();
                    // Each line of the rule text becomes one pattern. Carriage returns are
                    // stripped and empty lines are dropped, while whitespace-only lines trim to
                    // empty strings that TryMarkType later ignores.
                    List<string> patts =
                        pattStr.Split('\n')
                            .Select(item => item.Replace("\r", ""))
                            .Where(str => !string.IsNullOrEmpty(str))
                            .Select(str => str.Trim())
                            .ToList();
                    // An id that is not a MarkType name makes Enum.Parse throw, and a repeated id
                    // makes Add throw.
                    NomalMarkTypePattDic.Add((MarkType)Enum.Parse(typeof(MarkType), markType), patts);
                }
            }
            foreach (XmlElement xnMarkType in xmlDoc.SelectNodes("//Root//TextRules//QuestionText//Rule"))
            {
                string markType = xnMarkType.Attributes["id"].InnerText;
                string pattStr = xnMarkType.GetElementsByTagName("PattStr")[0].InnerText;
                if (!string.IsNullOrEmpty(markType) && !string.IsNullOrEmpty(pattStr))
                {
                    pattStr = pattStr.Trim();
                    List<string> patts =
                        pattStr.Split('\n')
                            .Select(item => item.Replace("\r", ""))
                            .Where(str => !string.IsNullOrEmpty(str))
                            .Select(str => str.Trim())
                            .ToList();
                    QuesMarkTypePattDic.Add((MarkType)Enum.Parse(typeof(MarkType), markType), patts);
                }
            }
            // The element names are spelled RagnePatts and RagnePatt, and the XML file must match
            // that spelling exactly.
            foreach (XmlElement node in xmlDoc.SelectNodes("//Root//RagnePatts//RagnePatt"))
            {
                RangePatt rangePatt = GetRangePattItem(node);
                if (rangePatt != null)
                {
                    XmlNodeList childNodes = node.GetElementsByTagName("ChildPatt");
                    if (childNodes != null)
                    {
                        foreach (XmlElement node3 in childNodes)
                        {
                            RangePatt childRangePatt = GetRangePattItem(node3);
                            if (childRangePatt != null)
                            {
                                // Only one child is kept, so each valid ChildPatt replaces the one
                                // before and the last one wins.
                                rangePatt.ChildPatt = childRangePatt;
                            }
                        }
                    }
                    RangePatts.Add(rangePatt);
                }
            }

            foreach (XmlElement node in xmlDoc.SelectNodes("//Root//QueTypePatts//TypePatt"))
            {
                string type = node.GetElementsByTagName("Type")[0].InnerText;
                string queType = node.GetElementsByTagName("QueType")[0].InnerText;
                string queTitle = node.GetElementsByTagName("QueTitle")[0].InnerText;
                string right = node.GetElementsByTagName("Right")[0].InnerText;
                string wrong = node.GetElementsByTagName("Wrong")[0].InnerText;
                // Type holds a "start,end" pair that picks the rule set: 0–19 for choice, 20–29
                // for judge and 30–39 for blank. For example, "20,25" sets the judge rules, while
                // "5,25" fits no band and is ignored.
                if (!string.IsNullOrEmpty(type) && type.Split(',').Count() >= 2)
                {
                    // A part that is not a number makes int.Parse throw.
                    int start = int.Parse(type.Split(',')[0].Trim());
                    int end = int.Parse(type.Split(',')[1].Trim());
                    if (start >= 0 && end < 20)
                    {
                        // A later TypePatt in the same band replaces the earlier one.
                        ChoicePatt = new QueTypePatt(queType, queTitle, right, wrong);
                    }
                    else if (start >= 20 && end < 30)
                    {
                        JudgePatt = new QueTypePatt(queType, queTitle, right, wrong);
                    }
                    else if (start >= 30 && end < 40)
                    {
                        BlankPatt = new QueTypePatt(queType, queTitle, right, wrong);
                    }
                }
            }
            hasLoaded = true;
        }


        private static RangePatt GetRangePattItem(XmlElement element)
        {
            string rangeName = element.GetElementsByTagName("RagneName")[0].InnerText;
            string rangePattStr = element.GetElementsByTagName("RagnePattStr")[0].InnerText;
            string nodeType = element.GetElementsByTagName("NodeType")[0].InnerText;
            // An empty NodeType skips the rule; other fields may be empty.
            if (string.IsNullOrEmpty(nodeType))
            {
                return null;
            }
            return new RangePatt(nodeType, rangeName, rangePattStr);
        }



        /// <summary>
        /// 是否包含某个关键字，可以一直判断如果包含改为就返回
        /// </summary>
        /// <param name="sourceText"></param>
        /// <param name="patter"></param>
        /// <returns></returns>
        public static bool IsContainKeyWord(string sourceText, string patter)
        {
            if (string.IsNullOrEmpty(patter))
            {
                return false;
            }
            // The source text is the needle and each line of the pattern is searched for it. For
            // example, sourceText "单选" with pattern "选择题\n单选" returns true.
            return patter.Split('\n').Any(str => (str != null && str.Contains(sourceText)));
        }

        /// <summary>
        /// 统计出现关键字的次数
        /// </summary>
        /// <param name="sourceText"></param>
        /// <param name="patter"></param>
        /// <returns></returns>
        public static int CountContainKeyWord(string sourceText, string patter)
        {
            // -1, not 0, marks a missing source or pattern; MarkService relies on this when it
            // tests for exactly 1.
            if (string.IsNullOrEmpty(patter) || string.IsNullOrEmpty(sourceText))
            {
                return -1;
            }
            // Counts the lines, from a pattern trimmed only at its ends, that contain the source
            // text.
            return patter.Trim().Split('\n').Where(t => !string.IsNullOrEmpty(t) && t.Contains(sourceText)).Count();
        }


        public static int CountMatchFeatures(string sourceText, string patter)
        {
            if (string.IsNullOrEmpty(patter) || string.IsNullOrEmpty(sourceText))
            {
                return -1;
            }
            // Counts non-empty, case-insensitive regex matches, with -1 for empty input.
            Regex regex = new Regex(patter, RegexOptions.IgnoreCase);
            MatchCollection mc = regex.Matches(sourceText);
            int count = 0;
            foreach (Match item in mc)
            {
                if (!string.IsNullOrEmpty(item.Groups[0].Value))
                {
                    count++;
                }
            }
            return count;
        }

    }
}
