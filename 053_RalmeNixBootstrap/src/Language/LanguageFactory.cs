/*
 * Looks up localized strings among WPF resources by key and lazily creates one shared StringKey
 * instance. Lookups return an empty string when the key is null or empty or when no resource
 * matches.
 */
using System;
using System.Windows;

namespace RalmeNix.Bootstrap.Language
{
    /// <summary>
    /// 语言提供器
    /// </summary>
    public static class LanguageFactory
    {

        #region 属性

        private static StringKey _languageKeys;

        #endregion


        #region 方法

        /// <summary>
        /// 根据Key获取值
        /// </summary>
        /// <param name="keyName"></param>
        /// <returns></returns>
        public static String GetStringByKey(String keyName)
        {
            if (string.IsNullOrEmpty(keyName))
            {
                return "";
            }

            // A new element has no parent and no resources of its own, so TryFindResource falls
            // through to application-level and then system resources.
            var frameworkElement = new FrameworkElement();
            var value = frameworkElement.TryFindResource(keyName);
            if (value != null)
            {
                return value.ToString();
            }
            return "";
        }

        /// <summary>
        /// StringKey 实例
        /// </summary>
        public static StringKey LanguageKeys
        {
            get
            {
                return _languageKeys ?? (_languageKeys = new StringKey());
            }
        }

        #endregion
    }



}
