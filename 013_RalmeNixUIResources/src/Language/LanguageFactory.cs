/*
 * Holds one StringKey shared by all callers. It is created on the first read of LanguageKeys.
 */
using System.Windows;

namespace RalmeNix.UIResources.Language
{
    /// <summary>
    /// 语言工厂类
    /// </summary>
    public static class LanguageFactory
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
