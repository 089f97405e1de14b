/*
 * Lazily creates one StringKey on first access and returns that cached instance afterwards.
 */
namespace RalmeNix.HttpCommom.Language
{
    static class LanguageFactory
    {
        private static StringKey _languageKeys;
        public static StringKey LanguageKeys
        {
            get { return _languageKeys ?? (_languageKeys = new StringKey()); }
        }
    }
}
