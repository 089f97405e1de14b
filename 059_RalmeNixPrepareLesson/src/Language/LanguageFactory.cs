namespace RalmeNix.PrepareLesson.Language
{
    /// <summary>
    /// 语言包工厂
    /// </summary>
    internal static class LanguageFactory
    {
        /// <summary>
        /// 语言包定义
        /// </summary>
        private static StringKey _languageKeys;

        /// <summary>
        /// 获取语言包
        /// </summary>
        /// <returns></returns>
        public static StringKey LanguageKeys
        {
            get
            {
                // The instance is created lazily on first access and then reused. Nothing here
                // locks, so it is meant to be read from the UI thread.
                return _languageKeys ?? (_languageKeys = new StringKey());
            }
        }
    }
}
