/*
 * Stores the chosen language code as one line in a text file under the user path, and applies it
 * by swapping WPF merged resource dictionaries. LoadingLanguageResource reads that file, creating
 * it from the system language setting if absent, parses the code and assigns the LanguageType
 * property. The property's setter stores the type in LanguageBiz, removes the dictionary of the
 * previously applied language, loads language resources for each base component assembly and
 * records the new type. The class is a lazily created singleton.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using AddinService.Attributes.Language;
using AddinService.Enum;
using AddinService.Interface.BusinessCommon;
using AddinService.Utils;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.BusinessFramework.Language;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessCommon.CommonService
{
    /// <summary>
    /// 多语言业务服务
    /// </summary>
    internal class LanguageService : ILanguageService
    {
        #region Singleton

        private LanguageService()
        {
        }

        /// <summary>
        /// 获取实例
        /// </summary>
        /// <returns></returns>
        internal static LanguageService GetInstance()
        {
            // Created on the first call; later calls get the same instance.
            return _instance ?? (_instance = new LanguageService());
        }

        private static LanguageService _instance;

        #endregion Singleton
        #region Fields

        /// <summary>
        /// Language whose dictionary was last applied; it holds the enum's default value until the
        /// setter first runs.
        /// </summary>
        private LanguageType _lastLanguageType;

        #endregion Fields

        #region Properties

        /// <summary>
        /// The order matters: LanguageBiz is set first, so LoadLanguage, which reads this getter,
        /// loads the new language. RemoveResource still sees the old value in _lastLanguageType,
        /// which is updated only at the end. Assigning the current value again removes and reloads
        /// it.
        /// </summary>
        internal LanguageType LanguageType
        {
            get { return LanguageBiz.LanguageType; }
            set
            {
                LanguageBiz.LanguageType = value;
                RemoveResource();
                LoadLanguage();
                NotifyProperties();

                _lastLanguageType = value;
            }
        }

        #endregion Properties

        #region Consts

        /// <summary>
        /// Computed once when the type is initialized.
        /// </summary>
        private static readonly string LanguageFile = SystemConstValue.USER_PATH + @"\language.lgg";

        #endregion Consts

        #region  Methods

        /// <summary>
        /// 读语言文件
        /// </summary>
        /// <returns></returns>
        public string ReadLanguage()
        {
            // On first run, a system language of "English" is written as en_US and anything else
            // as zh_CN; the value is returned even if the write fails.
            if (!File.Exists(LanguageFile))
            {
                string lgType = SystemConstValue.LanguageType;

                string writeType = "zh_CN";

                if (lgType == @"English") writeType = "en_US";

                WriteLanguage(writeType);

                return writeType;
            }

            string language = "zh_CN";

            try
            {
                // Only the first line is read; an empty file yields null, which
                // LoadingLanguageResource replaces with zh_CN.
                using (var streamReader = new StreamReader(LanguageFile, System.Text.Encoding.Default))
                {
                    language = streamReader.ReadLine();
                }
            }
            catch (Exception ex)
            {
                // A read error is logged and zh_CN is returned.
                Log.Write(Log.LogType.Error, ex, " 读取多语言文件配置文件失败!");
            }

            return language;
        }

        /// <summary>
        ///  去掉当前的语言资源文件
        /// </summary>
        private void RemoveResource()
        {
            // This is null when no merged dictionary matches, for example before any language has
            // been applied.
            ResourceDictionary langResource = GetActualResourceDictionary(_lastLanguageType);

            if (langResource == null) return;

            Application.Current.Resources.MergedDictionaries.Remove(langResource);
        }

        /// <summary>
        ///  得到实际的语言资源
        /// </summary>
        /// <param name="langugage"></param>
        /// <returns></returns>
        private static ResourceDictionary GetActualResourceDictionary(LanguageType langugage)
        {
            // The enum name plus ".xaml" is matched as a substring of each dictionary's Source,
            // e.g. zh_CN gives "zh_CN.xaml". Dictionaries without a Source are skipped, and only
            // the first match is returned.
            string fileName = langugage + ".xaml";

            foreach (ResourceDictionary dictionary in Application.Current.Resources.MergedDictionaries)
            {
                if (dictionary.Source == null)
                    continue;

                string source = dictionary.Source.ToString();

                if (source.Contains(fileName))
                {
                    return dictionary;
                }
            }
            return null;
        }

        /// <summary>
        /// Each member's description is an assembly name whose language resources are loaded, in
        /// declaration order, by LoadBaseLanguage.
        /// </summary>
        private enum BaseComponentLanguage
        {
            [EnumDescription(@"RalmeNix.GlobalLanguage")]
            CommonAssembleName,

            [EnumDescription(@"RalmeNix.BusinessCommon")]
            BusinessCommonAssembleName,

            [EnumDescription(@"RalmeNix.CustomControls")]
            CustomControlsAssembleName,

            [EnumDescription(@"RalmeNix.CommonUIControl")]
            CommonUIControlAssembleName,

            [EnumDescription(@"RalmeNix.UIResources")]
            UIResource
        }

        /// <summary>
        ///  加载基础组件语言
        /// </summary>
        private void LoadBaseLanguage()
        {
            foreach(var item in Enum.GetValues(typeof(BaseComponentLanguage))) 
            {          
                    string assembleName
                = EnumUtils.EnumToString((BaseComponentLanguage)item);
                // LanguageType here is the property, so it already holds the value just assigned
                // in the setter.
                LanguageUtils.LoadLanguage(assembleName, LanguageType);
            }
        }

        private void LoadLanguage()
        {
            LoadBaseLanguage();
        }

        /// <summary>
        ///  通知属性
        /// </summary>
        private static void NotifyProperties()
        {
            Type languageType = typeof(StringKey);
            Type notifyType = typeof(NotifyAttribute);
            PropertyInfo[] pinfos = languageType.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (PropertyInfo pr in pinfos)
            {
                if (pr.GetCustomAttributes(notifyType, false).Length == 0)
                    continue;
            }
        }

        /// <summary>
        /// 初始化语言资源
        /// </summary>
        internal void LoadingLanguageResource()
        {
            //基础获取
            Log.Write(Log.LogType.Info, @"读取多语言配置文件;");
            // This may create the language file as a side effect.
            string language = ReadLanguage();

            if (StringUtils.IsNullOrWhiteSpace(language))
            {
                language = "zh_CN";
            }

            Log.Write(Log.LogType.Info, @"开始加载多语言;");
            try
            {
                // The parse ignores case; a name that is not a LanguageType member throws and
                // falls back to zh_CN, and the file is left unchanged.
                LanguageType = (LanguageType)Enum.Parse(typeof(LanguageType), language, true);
            }
            catch (Exception ex)
            {
                LanguageType = LanguageType.zh_CN;
                Log.Write(Log.LogType.Error, @"开始加载多语言;", language + "-" + ex.StackTrace, "");
            }

            Log.Write(Log.LogType.Info, @"加载多语言完毕;");
        }

        /// <summary>
        /// 写入语言到安装路径
        /// </summary>
        /// <returns></returns>
        public bool WriteLanguage(string language)
        {
            // A null or empty code is rejected. Otherwise the directory is created if needed and
            // FileMode.Create replaces any existing file.
            if (string.IsNullOrEmpty(language))
                return false;
            try
            {
                var fi = new FileInfo(LanguageFile);
                if (fi.Directory != null && !fi.Directory.Exists)
                {
                    fi.Directory.Create();
                }

                using (FileStream fileStream = new FileStream(LanguageFile, FileMode.Create))
                {
                    using (StreamWriter streamWriter = new StreamWriter(fileStream, System.Text.Encoding.Default))
                    {
                        streamWriter.WriteLine(language);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex, " 写入多语言文件配置文件失败!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 得到当前的语言类型
        /// </summary>
        /// <returns></returns>
        public LanguageType GetCurrentLanguageType()
        {
            return LanguageType;
        }

        #endregion  Methods
    }
}
