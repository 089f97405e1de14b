/*
 * Holds the rule tables read once from Rules.xml in the program folder, plus a few text-matching
 * helpers. InitMarkPatts fills static dictionaries of paragraph patterns keyed by MarkType, a list
 * of range rules, and three question-type feature sets. ParagraphMark reads the dictionaries and
 * WordHelp reads RangePatts; all callers share this one static state for the life of the process.
 * GetPattByMarkType builds a regex over the records that ParagraphMark.PMarDna produces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Text.RegularExpressions;
using System.IO;

namespace CliperService.CliperService
{
    /// <summary>
    /// 加载配置文件并解析
    /// </summary>
    public static class PattCollection
    {
        /// <summary>
        /// 根据强制的标记类型返回匹配的正则表达式
        /// </summary>
        /// <param name="markType"></param>
        /// <returns></returns>
        public static string GetPattByMarkType(MarkType markType)
        {
            // Accepts any paragraph number and any positions or offset, including -1. The value
            // part [^@]* stops at the first '@', so a record whose value contains '@' is not
            // matched. Example: Q_11题干开头 gives a pattern that matches
            // p3_Q_11_@V12@V_@S100@S_@E130@E_@D4@D.
            return string.Format(@"p\d+_{0}_@V[^@]*@V_@S[\-\d]+@S_@E[\-\d]+@E_@D[\-\d]+@D", markType.ToString().Substring(0, 4));
        }

        /// <summary>
        /// 普通独立要素 段落集合字典
        /// </summary>
        public static Dictionary<MarkType, List<string>> NomalMarkTypePattDic = new Dictionary<MarkType, List<string>>();

        /// <summary>
        /// 后续要素 段落集合字典
        /// </summary>
        public static Dictionary<MarkType, List<string>> QuesMarkTypePattDic = new Dictionary<MarkType, List<string>>();


        /// <summary>
        /// ParagraphMark uses these rules in place of QuesMarkTypePattDic whenever this dictionary
        /// has any entries.
        /// </summary>
        public static Dictionary<MarkType, List<string>> SelQuesMarkTypePattDic = new Dictionary<MarkType, List<string>>();


        /// <summary>
        /// 节点范围匹配规则集合
        /// </summary>
        public static List<RangePatt> RangePatts = new List<RangePatt>();


        /// <summary>
        /// 选择题段落特征
        /// </summary>
        public static QueTypePatt ChoicePatt = new QueTypePatt();

        /// <summary>
        /// 填空题段落特征
        /// </summary>
        public static QueTypePatt BlankPatt = new QueTypePatt();

        /// <summary>
        /// 判断题段落特征
        /// </summary>
        public static QueTypePatt JudgePatt = new QueTypePatt();

        /// <summary>
        /// Set only after every section of the file has been read, so a load that throws part way
        /// leaves it false.
        /// </summary>
        private static bool hasLoaded =false;

        /// <summary>
        /// 初始化加载配置文件中段落匹配的正则表达式规则
        /// </summary>
        public static void InitMarkPatts()
        {
            if (hasLoaded) { return; }
            string path = Path.Combine(HelpUtils.CURRENT_PATH, "Rules.xml");
            XmlDocument xmldoc = new XmlDocument();
            // With no resolver, external DTDs and entities named in the file are not fetched.
            xmldoc.XmlResolver = null;
            xmldoc.Load(path);
            foreach (XmlElement xmlEle in xmldoc.SelectNodes(@"//Root//TextRules//NormalText//Rule"))
            {
                // The id must be the exact name of a MarkType member, or Enum.Parse throws. A
                // repeated id makes Dictionary.Add throw.
                string markId = xmlEle.Attributes["id"].InnerText;
                string pattStr = xmlEle.GetElementsByTagName("PattStr")[0].InnerText;

                if (!string.IsNullOrEmpty(markId) && !string.IsNullOrEmpty(pattStr))
                {
                    pattStr = pattStr.Trim();
                    // Each non-empty line of PattStr becomes one regex, in file order. A line of
                    // spaces only is kept as an empty string, and TryMarkType skips it.
                    List<string> lstString = pattStr.Split('\n').Select(item => item.Replace("\r", "")).Where(str => !string.IsNullOrEmpty(str)).Select(str => str.Trim()).ToList();
                    NomalMarkTypePattDic.Add((MarkType)Enum.Parse(typeof(MarkType), markId), lstString);
                }
            }

            foreach (XmlElement xmlEle in xmldoc.SelectNodes(@"//Root//TextRules//QuestionText//Rule"))
            {
                string markId = xmlEle.Attributes["id"].InnerText;
                string pattStr = xmlEle.GetElementsByTagName("PattStr")[0].InnerText;

                if (!string.IsNullOrEmpty(markId) && !string.IsNullOrEmpty(pattStr))
                {
                    pattStr = pattStr.Trim();
                    List<string> lstString = pattStr.Split('\n').Select(item => item.Replace("\r", "")).Where(str => !string.IsNullOrEmpty(str)).Select(str => str.Trim()).ToList();
                    MarkType mkType = (MarkType)Enum.Parse(typeof(MarkType), markId);
                    QuesMarkTypePattDic.Add(mkType, lstString);
                }
            }

            // Range rules keep their file order in RangePatts. An element whose NodeType text is
            // empty is skipped.
            foreach (XmlElement xmlEle in xmldoc.SelectNodes(@"//Root//RagnePatts//RagnePatt"))
            {
                RangePatt patItem = GetRangePattItem(xmlEle);
                if (patItem != null)
                {
                    // GetElementsByTagName returns every ChildPatt descendant, and each valid one
                    // overwrites the previous one, so only the last is kept.
                    XmlNodeList xmlSons = xmlEle.GetElementsByTagName("ChildPatt");
                    if (xmlSons != null)
                    {
                        foreach (XmlElement sonEle in xmlSons)
                        {
                            RangePatt sonItem = GetRangePattItem(sonEle);

                            if (sonItem != null)
                            {
                                patItem.ChildPatt = sonItem;
                            }
                        }
                    }
                    RangePatts.Add(patItem);
                }
            }

            foreach (XmlElement xmlEle in xmldoc.SelectNodes(@"//Root//QueTypePatts//TypePatt"))
            {
                // Each TypePatt needs all five child elements; if one is missing, the [0] lookup
                // is null and reading InnerText throws.
                string patRang = xmlEle.GetElementsByTagName("Type")[0].InnerText;
                string queType = xmlEle.GetElementsByTagName("QueType")[0].InnerText;
                string queTitle = xmlEle.GetElementsByTagName("QueTitle")[0].InnerText;
                string right = xmlEle.GetElementsByTagName("Right")[0].InnerText;
                string wrong = xmlEle.GetElementsByTagName("Wrong")[0].InnerText;

                // Type holds two bounds such as "20,25", and they select the target: 0–19 choice,
                // 20–29 judge, 30–39 blank. For example, "20,25" sets JudgePatt, while "5,25" fits
                // no band and is ignored. A later TypePatt in the same band replaces an earlier
                // one.
                if (!string.IsNullOrEmpty(patRang) && patRang.Split(',').Count() >= 2)
                {
                    // A bound that is not a number makes int.Parse throw, which stops the load.
                    int startRange = int.Parse(patRang.Split(',')[0].Trim());
                    int endRange = int.Parse(patRang.Split(',')[1].Trim());

                    if (startRange >= 0 && endRange < 20)
                    {
                        ChoicePatt = new QueTypePatt(queType, queTitle, right, wrong);
                    }
                    else if (startRange >= 20 && endRange < 30)
                    {
                        JudgePatt = new QueTypePatt(queType, queTitle, right, wrong);
                    }
                    else if (startRange >= 30 && endRange < 40)
                    {
                        BlankPatt = new QueTypePatt(queType, queTitle, right, wrong);
                    }
                }
            }
            hasLoaded = true;
        }

        /// <summary>
        /// Reads the first RagneName, RagnePattStr and NodeType elements under element, in document
        /// order. The NodeType text must name a NodeType member, or the RangePatt constructor
        /// throws.
        /// </summary>
        private static RangePatt GetRangePattItem(XmlElement element)
        {
            string rangeName = element.GetElementsByTagName("RagneName")[0].InnerText;
            string pattStr = element.GetElementsByTagName("RagnePattStr")[0].InnerText;
            string nodeType = element.GetElementsByTagName("NodeType")[0].InnerText;

            if (string.IsNullOrEmpty(nodeType))
            {
                return null;
            }

            return new RangePatt(nodeType, rangeName, pattStr);
        }


        /// <summary>
        /// True when any line of patter contains sourceText, not the other way round. Lines keep
        /// any carriage return. An empty sourceText makes every non-empty patter return true.
        /// </summary>
        public static bool IsContainKeyWord(string sourceText, string patter)
        {
            if (string.IsNullOrEmpty(patter))
            { 
                return false; 
            }
            return patter.Split('\n').Any(str => str != null && str.Contains(sourceText));
        }

        /// <summary>
        /// Counts the lines of the trimmed patter that contain sourceText. An empty argument gives
        /// -1, which differs from 0 for no hit. Example: the lines ab, cd and abc searched for "ab"
        /// give 2.
        /// </summary>
        public static int CountContainKeyWord(string sourceText, string patter)
        {

            if (string.IsNullOrEmpty(patter)||string.IsNullOrEmpty(sourceText)) { return -1; }
            return patter.Trim().Split('\n').Count(t => !string.IsNullOrEmpty(t) && t.Contains(sourceText));
        }

        /// <summary>
        /// Counts case-insensitive regex matches and ignores empty ones; an empty argument gives
        /// -1. Example: the pattern a* on "baa" matches an empty string, "aa", and another empty
        /// string, so the result is 1.
        /// </summary>
        public static int CountMatchFeatures(String sourceText, String patter)
        {

            if (string.IsNullOrEmpty(patter) || string.IsNullOrEmpty(sourceText)) { return -1; }
            Regex rePlanName = new Regex(patter, RegexOptions.IgnoreCase);

            int count = 0;
            foreach (Match row in rePlanName.Matches(sourceText))
            {
                if (!string.IsNullOrEmpty(row.Groups[0].Value))
                {
                    count++;
                }
            }
            return count;
        }


    }
}
