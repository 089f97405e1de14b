/*
 * Holds the current language type and one shared StringKey, created lazily on the first read of
 * LanguageKeys; setting LanguageType only stores the value and raises no notification.
 */
using RalmeNix.PrepareCenter.Language;
using System.Windows;
using AddinService.Enum;

namespace RalmeNix.PrepareCenter.Language
{
    /// <summary>
    /// 语言工厂类
    /// </summary>
    internal static class LanguageFactory
    {
        private static StringKey _languageKeys;
        private static LanguageType _languageType;

        public static LanguageType LanguageType
        {
            get { return _languageType; }
            set
            {
                _languageType = value;
            }
        }

        public static StringKey LanguageKeys
        {
            get
            {
                return _languageKeys ?? (_languageKeys = new StringKey());
            }
        }
    }
}
