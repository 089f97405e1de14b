using System.Windows.Forms;
using CliperService.Utils;

namespace CliperService
{
    /// <summary>
    /// Static settings and HTML fragments shared by the export code; the fields are mutable
    /// statics, so a change in one place is seen by every caller in the process.
    /// </summary>
    public class ConfXml
    {
        #region InitializeConfiguration

        public static bool ShowBookMark = false;


        #endregion

        #region 物理路径
    
    
        public const string ImageMagickPath = "";
        #endregion


        #region HtmlTagString

        /// <summary>
        /// Placeholder written out in place of a blank to be filled in.
        /// </summary>
        public const string BlankString = "(____)";

        public const string TableTemplateStart = "<table>";
        public const string TableTemplateEnd = "</table><br/>";

        public const string TableRowStart = "<tr>";
        public const string TableRowEnd = "</tr>";

        public const string TableColStart = "<td>";
        public const string TableColEnd = "</td>";

        public const string ItalicStart = "<i>";
        public const string ItalicEnd = "</i>";

        public const string UnderLineStart = "<u>";
        public const string UnderLineEnd = "</u>";

        public const string BoldLineStart = "<b>";
        public const string BoldLineEnd = "</b";

        public const string BreakDown = "<br/>";

        //上标
        public const string SupTagStart = "<sup>";
        public const string SupTagEnd = "</sup>";
        //下标
        public const string SubTagStart = "<sub>";
        public const string SubTagEnd = "</sub>";

        /// <summary>
        /// Separator placed between output pieces; it has to be a sequence that never occurs in
        /// exported text, or a later split would cut in the wrong place.
        /// </summary>
        public const string DivString = "@#@";
        #endregion


        /// <summary>
        /// Default output folder; the doubled backslash is the C# escape for a single one.
        /// </summary>
        public static string OutPutDir = "d:\\";


        public static bool ConvertEq2Imge = true;

        public static bool UseAxMath = true;
    }
}
