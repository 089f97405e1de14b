namespace RalmeNix.GeneralFile.Types
{
    /// <summary>
    /// The file types the add-in names, as extensions without the dot.
    /// </summary>
    public static class SupportFileTypes
    {
        public const string APK = "apk";
        public const string DOC = "doc";
        public const string DOCX = "docx";
        public const string GIF = "gif";
        public const string JAR = "jar";
        public const string JPEG = "jpeg";
        public const string JPG = "jpg";
        public const string PDF = "pdf";
        public const string PNG = "png";
        public const string SWF = "swf";
        public const string TXT = "txt";
        public const string ZIP = "zip";
        public const string M4A = "m4a";
        public const string MP3 = "mp3";
        public const string NOTE = "note";
        public const string MP4 = "mp4";
        public const string OGG = "ogg";
        public const string THREE_GP = "3gp";
        public const string TS = "ts";
        public const string VOB = "vob";
        public const string AVI = "avi";
        public const string RMVB = "rmvb";
        public const string FLV = "flv";
        public const string EXE = "exe";
        public const string PPT = "ppt";
        public const string PPTX = "pptx";
        public const string XLS = "xls";
        public const string XLSX = "xlsx";
        public const string BMP = "bmp";
    }
}
