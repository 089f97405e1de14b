namespace RalmeNix.GeneralFile.Language
{
    /// <summary>
    /// 语言（CH，EN）工厂类
    /// </summary>
    internal static class LanguageFactory
    {
        private static StringKey _languageKeys;

        public static StringKey LanguageKeys
        {
            get { return _languageKeys ?? (_languageKeys = new StringKey()); }
        }
    }
}
