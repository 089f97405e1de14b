/*
 * Creates one shared StringKey on the first read of LanguageKeys, then returns that same instance.
 */
namespace RalmeNix.Paper.Language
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
