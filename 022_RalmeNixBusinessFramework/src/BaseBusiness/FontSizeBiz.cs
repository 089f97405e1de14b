/*
 * Keeps font sizes for each resource environment and cycles the teacher-center size through a
 * configured list. InitFontSizeSettings loads the per-environment sizes from an XML file into
 * FontSizeDic, and SaveFontSizeSettings writes them back. The teacher-center list is parsed from a
 * comma-separated system parameter, and the saved teacher-center size picks the starting position
 * in that list. GetNextTeacherCenterFontSize advances a shared static index with wrap-around and
 * refreshes the label exposed by BtnContent. All state is static and shared by every caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using AddinService.Enum.ResourcePlayer;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessFramework.BaseBusiness
{
    /// <summary>
    /// 字体大小设置
    /// </summary>
    internal class FontSizeBiz
    {
        /// <summary>
        /// 字体大小设置
        /// </summary>
        private const string RootKey = "FontSizConfig";

        /// <summary>
        /// Position of the current teacher-center size in the list; it starts at 0 and is shared by
        /// the next and current getters and by GetBtnContent.
        /// </summary>
        private static int _index;

        internal static List<double> _rtbFontSizeForTeacherCenter;

        public static int Index
        {
            get { return _index; }
        }

        /// <summary>
        ///     教师中心的字体大小集合
        /// </summary>
        internal static List<double> RtbFontSizeForTeacherCenter
        {
            get
            {
                // The first read builds the list from configuration, which also moves _index to
                // the saved teacher-center size.
                return _rtbFontSizeForTeacherCenter ??
                       (_rtbFontSizeForTeacherCenter = GetRtbFontSizeForTeacherCenter());
            }
        }

        internal static string BtnContent
        {
            get { return _btnContent; }
        }

        internal static string GetConfigXmlPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory + "\\Config\\FontSizeConfig.xml";
        }

        /// <summary>
        ///     获取下一级别的字体大小
        /// </summary>
        /// <returns></returns>
        internal static double GetNextTeacherCenterFontSize()
        {
            // -1 means no teacher-center size is configured.
            if (RtbFontSizeForTeacherCenter == null || RtbFontSizeForTeacherCenter.Count == 0)
            {
                return -1;
            }
            // Wraps around: with sizes 12, 14, 16 and _index 2, the next call sets _index to 0 and
            // returns 12.
            if (_index == RtbFontSizeForTeacherCenter.Count - 1)
            {
                _index = 0;
            }
            else
            {
                _index++;
            }
            // The label depends on _index, so it is recomputed after each move.
            _btnContent = GetBtnContent();
            return RtbFontSizeForTeacherCenter[_index];
        }

        /// <summary>
        ///     获取当前设置的字体大小
        /// </summary>
        /// <returns></returns>
        internal static double GetCurrentTeacherCenterFontSize()
        {
            if (RtbFontSizeForTeacherCenter == null || RtbFontSizeForTeacherCenter.Count == 0)
            {
                return -1;
            }
            return RtbFontSizeForTeacherCenter[_index];
        }

        /// <summary>
        ///     从配置文件中获取教师中心的字体大小
        /// </summary>
        /// <returns></returns>
        private static List<double> GetRtbFontSizeForTeacherCenter()
        {
            List<double> sizeList = new List<double>();
            // Split always yields at least one entry; entries that do not parse, such as "x" in
            // "12,x,16", are dropped, which gives 12 and 16.
            string[] sizes = SystemConstValueBiz.ReadSystemParam("RtbFontSizeForTeacherCenter").Split(',');
            if (sizes.Length != 0)
            {
                foreach (var item in sizes)
                {
                    double size;
                    if (double.TryParse(item, out size))
                    {
                        sizeList.Add(size);
                    }
                }
            }
            // Restores the saved teacher-center size as the start: with list 12, 14, 16 and a
            // saved 14, _index becomes 1. IndexOf compares doubles exactly, so a saved value that
            // is not in the list leaves _index unchanged.
            if (sizeList.Count > 0
                && FontSizeDic.ContainsKey(ResourceEnvironment.TeachCenter))
            {
                int index = sizeList.IndexOf(FontSizeDic[ResourceEnvironment.TeachCenter]);
                if (index >= 0)
                {
                    _index = index;
                }
            }
            _btnContent = GetBtnContent();
            return sizeList;
        }

        private static string GetBtnContent()
        {
            // Index 0 maps to the small label, 1 to the medium one, and any higher index to the
            // large one.
            switch (_index)
            {
                case 0:
                    return string.Format("Aa {0}", "小");
                case 1:
                    return string.Format("Aa {0}", "中");
                default:
                    return string.Format("Aa {0}", "大");
            }
        }

        /// <summary>
        ///     保存字体大小设置
        /// </summary>
        internal static void SaveFontSizeSettings()
        {
            // Nothing is written when there are no sizes, so an existing file is kept as it is.
            if (FontSizeDic != null && FontSizeDic.Count > 0)
            {
                string fontSizeFilePath = GetConfigXmlPath();
                XmlDocument xmlDoc = new XmlDocument();
                XmlElement xmlRoot = xmlDoc.CreateElement(RootKey);
                xmlDoc.AppendChild(xmlRoot);
                foreach (var resouceSizeSet in FontSizeDic)
                {
                    // Each environment becomes one child element named by the enum's ToString
                    // text, with the size as its text.
                    XmlElement tempNode = xmlDoc.CreateElement(resouceSizeSet.Key.ToString());
                    tempNode.InnerText = resouceSizeSet.Value.ToString();
                    xmlRoot.AppendChild(tempNode);
                }
                xmlDoc.Save(fontSizeFilePath);
            }
        }

        /// <summary>
        ///     初始化各个资源展现框架的字体大小
        /// </summary>
        internal static void InitFontSizeSettings()
        {
            string fontSizeFilePath = GetConfigXmlPath();
            if (File.Exists(fontSizeFilePath))
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(fontSizeFilePath);
                    // Only a root element named by RootKey is read; any other root leaves
                    // FontSizeDic unchanged.
                    XmlNode rootNode = xmlDoc.SelectSingleNode(RootKey);
                    if (rootNode != null)
                    {
                        Dictionary<ResourceEnvironment, double>
                            tempDic = new Dictionary<ResourceEnvironment, double>();
                        XmlNodeList xmlNodeList = rootNode.ChildNodes;
                        for (int i = 0; i < xmlNodeList.Count; i++)
                        {
                            double fontSize;
                            var resourceEnvirment = xmlNodeList[i].Name.GetEnumbyNumber<ResourceEnvironment>();
                            if (double.TryParse(xmlNodeList[i].InnerText, out fontSize))
                            {
                                // Dictionary.Add throws on a repeated environment, which ends in
                                // the catch below and leaves FontSizeDic as it was; a size that
                                // fails to parse only skips that child.
                                tempDic.Add(resourceEnvirment, fontSize);
                            }
                        }
                        // The dictionary is swapped in only after every child has been read.
                        FontSizeDic = tempDic;
                    }
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Error, ex.Message, ex.StackTrace);
                }
            }
            // Called for its effect on _index and _btnContent, based on the loaded sizes; the list
            // it returns is not stored here.
            GetRtbFontSizeForTeacherCenter();
        }

        /// <summary>
        ///     底下属性集合，保存各个资源展现框架的字体大小值
        /// </summary>
        internal static Dictionary<ResourceEnvironment, double> FontSizeDic =
            new Dictionary<ResourceEnvironment, double>();

        /// <summary>
        /// Label shown before any index change; later labels come from GetBtnContent.
        /// </summary>
        private static string _btnContent = "Aa小";
    }
}
