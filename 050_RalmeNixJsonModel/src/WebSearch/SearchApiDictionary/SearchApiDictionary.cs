/*
 * Holds string tables for five search material kinds (IMG, Music, DOC, PPT, PDF): a type string, a
 * numeric code, a Chinese label and an English label. Entries in different tables line up by their
 * name prefix, so for example SearchApiType.PDFType, SearchApiTypeValue.PDFTypeValue and both
 * PDFTypeDisplay fields describe the same kind. The fields are public static and not readonly, so
 * any caller can reassign them at runtime. Icon paths exist only for DOC, PPT and PDF.
 */
namespace RalmeNix.JsonModel.WebSearch
{
    /// <summary>
    /// Callers reach these as SearchApiDictionary.X with a using of RalmeNix.JsonModel.WebSearch.
    /// </summary>
    public static partial class SearchApiDictionary
    {
    /// <summary>
    /// Each type string has the form category/extension, such as AUDIO/mp3 for Music.
    /// </summary>
    public struct SearchApiType
    {
        public static string IMGType = "IMG/jpeg";
        public static string MusicType = "AUDIO/mp3";
        public static string DOCType = "TEXT/doc";
        public static string PPTType = "TEXT/ppt";
        public static string PDFType = "TEXT/pdf";
    }

    /// <summary>
    /// The codes are strings, so they compare as text and not as numbers.
    /// </summary>
    public struct SearchApiTypeValue
    {
        public static string IMGTypeValue = "1";
        public static string MusicTypeValue = "2";
        public static string DOCTypeValue = "3";
        public static string PPTTypeValue = "4";
        public static string PDFTypeValue = "5";
    }

    public struct SearchApiTypeDisplayCn
    {
        public static string IMGTypeDisplay = "图片";
        public static string MusicTypeDisplay = "音频";
        public static string DOCTypeDisplay = "Word文件";
        public static string PPTTypeDisplay = "PPT文件";
        public static string PDFTypeDisplay = "PDF文件";
    }

    public struct SearchApiTypeDisplayEn
    {
        public static string IMGTypeDisplay = "Image";
        public static string MusicTypeDisplay = "Audio";
        public static string DOCTypeDisplay = "Word";
        public static string PPTTypeDisplay = "PPT";
        public static string PDFTypeDisplay = "PDF";
    }
    /// <summary>
    /// 类型对应的ICO图标路径
    /// </summary>
    public struct SearchApiIcoPath
    {
        private const string imgDir = @"pack://application:,,,/RalmeNix.UIResources;component/Resources/Icons/44X44/";
        /// <summary>
        /// WPF pack URIs that point to a resource inside the referenced RalmeNix.UIResources
        /// assembly; IMG and Music have no entry here.
        /// </summary>
        public static string DOCIcoPath = @"pack://application:,,,/RalmeNix.UIResources;component/Resources/Icons/44X44/Word.png";
        public static string PPTIcoPath = @"pack://application:,,,/RalmeNix.UIResources;component/Resources/Icons/44X44/PPT.png";
        public static string PDFIcoPath = @"pack://application:,,,/RalmeNix.UIResources;component/Resources/Icons/44X44/PDF.png";
    }
}
}
