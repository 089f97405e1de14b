/*
 * Lazily builds one shared StringKey, creating it inside DispatcherUtils.Invoke on first read and
 * returning the cached instance after that.
 */
using MelroRex.LaunchUtils;

namespace RalmeNix.QuestionImport.Language
{
    internal static class LanguageFactory
    {
        private static StringKey _languageKeys;
        public static StringKey LanguageKeys
        {
            get
            {
                if (_languageKeys == null)
                    DispatcherUtils.Invoke(() => _languageKeys = new StringKey());

                return _languageKeys;
            }
        }
    }
}
