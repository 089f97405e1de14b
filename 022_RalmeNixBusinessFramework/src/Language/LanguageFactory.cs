/*
 * Holds one shared StringKey, created on the first read of LanguageKeys and returned on every
 * later read.
 */
namespace RalmeNix.BusinessFramework.Language
{
    /// <summary>
    /// 语言工厂
    /// </summary>
    internal static class LanguageFactory
    {
        private static StringKey _languageKeys;

        /// <summary>
        /// 语言Keys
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
