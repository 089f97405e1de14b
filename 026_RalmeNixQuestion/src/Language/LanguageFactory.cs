/*
 * Lazily creates one StringKey on the first read of LanguageKeys, inside a delegate passed to
 * DispatcherUtils.Invoke, and returns that same instance on later reads. GetStringByKey does no
 * lookup of its own and forwards to the global language factory.
 */
using MelroRex.LaunchUtils;

namespace RalmeNix.Question.Language
{
    static class LanguageFactory
    {
        private static StringKey _languageKeys = null;
        public static StringKey LanguageKeys
        {
            get
            {
                DispatcherUtils.Invoke(() =>
                {
                    if (_languageKeys == null)
                    {
                        _languageKeys = new StringKey();
                    }
                });
                return _languageKeys;
            }
        }

        /// <summary>The text of a language key, as the global language factory reads it.</summary>
        public static string GetStringByKey(string keyName)
        {
            return RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey(keyName);
        }
    }
}
