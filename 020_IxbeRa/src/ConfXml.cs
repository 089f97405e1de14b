/*
 * Holds shared settings and HTML markup constants used while turning documents into question text.
 * It also has two helpers: one gets a formula image path through AxMathUtils, and one returns the
 * program folder with a trailing backslash. The settings are public static fields, so a change
 * made anywhere is seen by all later readers.
 */
using System;
using System.Windows;
using System.Drawing.Imaging;
using System.IO;

 
using RalmeNix.CommonUIControl;

namespace IxbeRa
{
    public class ConfXml
    {
        public static bool ShowBookMark = true;
        /// <summary>
        /// Root output folder; DocxToQuestionService creates it and a media subfolder under it
        /// before each run.
        /// </summary>
        public static string OutPutDir = @"d:\";
        public static bool ConvertEq2Imge=true;
        public static bool UseAxMath = true;
        public static int LineHeight = 20;
        public const string ImageMagickPath = "";
        public const string BlankString = "#BLANK#";
        public const string TableTemplateStart="<table>";
        public const string TableTemplateEnd="</table><br/>";
        public const string TableRowStart="<tr>";
        public const string TableRowEnd="</tr>";
        public const string TableColStart="<td>";
        public const string TableColEnd="</td>";
        public const string ItalicStart="<i>";
        public const string ItalicEnd="</i>";
        public const string UnderLineStart="<u>";
        public const string UnderLineEnd="</u>";
        public const string BoldLineStart="<b>";
        public const string BoldLineEnd="</b>";
        public const string BreakDown="<br/>";
        public const string SupTagStart="<sup>";
        public const string SupTagEnd="</sup>";
        public const string SubTagStart="<sub>";
        public const string SubTagEnd="</sub>";
        /// <summary>
        /// diviChoiceItem splits choice text on this marker and also appends it after every item,
        /// so text it joins always ends with the marker.
        /// </summary>
        public const string DivString = "@#@";//为显示框架中选项之间一致

    }

    public class HelpUntils
    {
        /// <summary>
        /// 作为工具包
        /// </summary>
        public static string GetImage(string dir, ref string mathCode)
        {
            // The path is returned only when GetAxMath reports success and the file it names
            // exists; every other outcome gives null. mathCode is passed by ref, so the caller's
            // string may be rewritten by the call.
            string latexFormulaPath = "";
            if (RalmeNix.CommonUIControl.AxMathUtils.GetAxMath(ref mathCode, ref latexFormulaPath))
            {
                if (File.Exists(latexFormulaPath))
                {
                    return latexFormulaPath;
                }
            }
            return null;
        }
        #region 路径处理
        //当前程序运行路径
        public static string CURRENT_PATH
        {
            get
            {
                string _path = AppDomain.CurrentDomain.BaseDirectory;
                // A trailing backslash is added so callers can append file names directly; an
                // empty or null base directory is returned unchanged.
                if (!string.IsNullOrEmpty(_path) && !_path.EndsWith(@"\"))
                {
                    _path = _path + "\\";
                }

                return _path;
            }
        }
        #endregion
    }
}
