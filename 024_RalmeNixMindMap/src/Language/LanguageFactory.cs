/*
 * Creates one StringKey on the first read of LanguageKeys and returns that same instance
 * afterwards.
 */
namespace RalmeNix.MindMap.Language
{
    static class LanguageFactory
    {
        private static StringKey _languageKeys;
        public static StringKey LanguageKeys => _languageKeys ?? (_languageKeys = new StringKey());
    }
}
