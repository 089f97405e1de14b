/*
 * Holds a single StringKey instance, created on the first read of LanguageKeys and reused
 * afterward.
 */
namespace RalmeNix.CustomControls.Language
{
    internal static class LanguageFactory
    {
        private static StringKey _languageKeys;

        public static StringKey LanguageKeys
        {
            get
            {
                return _languageKeys ?? (_languageKeys = new StringKey());
            }
        }
    }
}
