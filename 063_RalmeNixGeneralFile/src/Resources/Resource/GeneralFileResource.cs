using System.Globalization;
using System.Resources;

namespace RalmeNix.GeneralFile.Resources.Resource
{
    /// <summary>
    /// The strings of GeneralFileResource.resx (window titles per file type), read by name.
    /// </summary>
    internal static class GeneralFileResource
    {
        private static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                return _resourceManager ?? (_resourceManager = new ResourceManager("RalmeNix.GeneralFile.Resources.Resource.GeneralFileResource", typeof(GeneralFileResource).Assembly));
            }
        }

        internal static CultureInfo Culture { get; set; }

        public static string FileName_APK
        {
            get { return ResourceManager.GetString("FileName_APK", Culture); }
        }
        public static string FileName_DOC
        {
            get { return ResourceManager.GetString("FileName_DOC", Culture); }
        }
        public static string FileName_GIF
        {
            get { return ResourceManager.GetString("FileName_GIF", Culture); }
        }
        public static string FileName_JAR
        {
            get { return ResourceManager.GetString("FileName_JAR", Culture); }
        }
        public static string FileName_JPEG
        {
            get { return ResourceManager.GetString("FileName_JPEG", Culture); }
        }
        public static string FileName_JPG
        {
            get { return ResourceManager.GetString("FileName_JPG", Culture); }
        }
        public static string FileName_PDF
        {
            get { return ResourceManager.GetString("FileName_PDF", Culture); }
        }
        public static string FileName_PNG
        {
            get { return ResourceManager.GetString("FileName_PNG", Culture); }
        }
        public static string FileName_SWF
        {
            get { return ResourceManager.GetString("FileName_SWF", Culture); }
        }
        public static string FileName_TXT
        {
            get { return ResourceManager.GetString("FileName_TXT", Culture); }
        }
        public static string FileName_ZIP
        {
            get { return ResourceManager.GetString("FileName_ZIP", Culture); }
        }
        public static string FileName_M4A
        {
            get { return ResourceManager.GetString("FileName_M4A", Culture); }
        }
        public static string FileName_MP3
        {
            get { return ResourceManager.GetString("FileName_MP3", Culture); }
        }
        public static string FileName_MP4
        {
            get { return ResourceManager.GetString("FileName_MP4", Culture); }
        }
        public static string FileName_OGG
        {
            get { return ResourceManager.GetString("FileName_OGG", Culture); }
        }
        public static string FileName_3GP
        {
            get { return ResourceManager.GetString("FileName_3GP", Culture); }
        }
        public static string FileName_TS
        {
            get { return ResourceManager.GetString("FileName_TS", Culture); }
        }
        public static string FileName_VOB
        {
            get { return ResourceManager.GetString("FileName_VOB", Culture); }
        }
        public static string FileName_AVI
        {
            get { return ResourceManager.GetString("FileName_AVI", Culture); }
        }
        public static string FileName_RMVB
        {
            get { return ResourceManager.GetString("FileName_RMVB", Culture); }
        }
        public static string FileName_FLV
        {
            get { return ResourceManager.GetString("FileName_FLV", Culture); }
        }
        public static string FileName_EXE
        {
            get { return ResourceManager.GetString("FileName_EXE", Culture); }
        }
        public static string FileName_PPT
        {
            get { return ResourceManager.GetString("FileName_PPT", Culture); }
        }
        public static string FileName_XLS
        {
            get { return ResourceManager.GetString("FileName_XLS", Culture); }
        }
        public static string FileName_BMP
        {
            get { return ResourceManager.GetString("FileName_BMP", Culture); }
        }
        public static string Window_Title
        {
            get { return ResourceManager.GetString("Window_Title", Culture); }
        }
    }
}
