namespace RalmeNix.ResourceOnline.Language
{
    /// <summary>
    /// 多语言的工厂类
    /// </summary>
    internal static class LanguageFactory
    {
        /// <summary>
        /// 语言key
        /// </summary>
        private static StringKey _languageKeys;
        /// <summary>
        /// 多语言的初始化
        /// </summary>
        public static StringKey LanguageKeys
        {
            // Created lazily on first access; this is not locked, so concurrent first access could
            // create two instances.
            get { return _languageKeys ?? (_languageKeys = new StringKey()); }
        }
    }
}
