namespace RalmeNix.BusinessCommon.Language
{
    /// <summary>
    /// 字符串工厂类
    /// </summary>
    internal static class LanguageFactory
    {
        /// <summary>
        /// 存放字符串的对象
        /// </summary>
        private static StringKey _languageKeys;

        /// <summary>
        /// 获取字符串集合
        /// </summary>
        public static StringKey LanguageKeys
        {
            // Created lazily on first access without locking. It is a WPF element, so it should be
            // created on the UI thread.
            get { return _languageKeys ?? (_languageKeys = new StringKey()); }
        }
    }
}
