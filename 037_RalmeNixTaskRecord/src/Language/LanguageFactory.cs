
/*
 * Creates one shared StringKey lazily on the first read of LanguageKeys and returns that same
 * instance on later reads.
 */
using System.Windows;

namespace RalmeNix.TaskRecord.Language
{
    internal static class LanguageFactory
    {
        private static StringKey _languageKeys = null;
        public static StringKey LanguageKeys
        {
            get
            {
                return _languageKeys ?? (_languageKeys = new StringKey());
            }
        }
    }
}
