namespace TWPaperImport.Utils
{
    public static class LanguageUtils
    {
        /// <summary>
        /// Word's UI language as an LCID (2052 Chinese, 1033 English), read when the add-in connects;
        /// it picks the texts of the marking notes and of the resource strings.
        /// </summary>
        public static int CurrentLanguage { get; set; } = 2052;
    }
}
