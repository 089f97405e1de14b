/*
 * Resolves string resources by key through the resource lookup of a new, unattached
 * FrameworkElement, and lazily creates one shared StringKey instance for callers.
 */
namespace RalmeNix.GlobalLanguage
{
    #region Using Directives

    using System;
    using System.Windows;

    using MelroRex.LaunchUtils;

    #endregion

    public static class LanguageFactory
    {
        #region Static Fields

        private static StringKey _languageKeys;

        #endregion

        #region Public Properties

        public static string GetStringByKey(string keyName)
        {
            var returnValue = string.Empty;

            if (!string.IsNullOrEmpty(keyName))
            {
                // The lambda writes its result into the captured returnValue local, which is
                // returned after this call.
                DispatcherUtils.Invoke(
                    new Action(() =>
                        {
                            // A new element has no resources of its own, so the lookup falls back
                            // to application and system resources.
                            var element = new FrameworkElement();

                            var resourceObj = element.TryFindResource(keyName);

                            // A missing key gives an empty string rather than null, as does a null
                            // or empty keyName.
                            returnValue = resourceObj == null ? string.Empty : resourceObj.ToString();
                        }));
            }

            return returnValue;
        }

        /// <summary>
        /// 语言环境键名集合
        /// </summary>
        public static StringKey LanguageKeys
        {
            get
            {
                // Created on first access and reused on later calls.
                return _languageKeys ?? (_languageKeys = new StringKey());
            }
        }

        #endregion
    }
}
