namespace RalmeNix.Courseware.Language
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
        public static StringKey LanguageKeys
        {
            get
            {
                return _languageKeys ?? (_languageKeys = new StringKey());
            }
        }
    }
}
