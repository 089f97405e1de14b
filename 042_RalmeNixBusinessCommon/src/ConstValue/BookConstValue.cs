/*
 * Supplies book-related constants: the EPUB storage path, taken from SystemConstValueBiz, and a
 * default book cover image chosen by the current UI language.
 */
using System;
using RalmeNix.BusinessFramework.BaseBusiness;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessCommon.ConstValue
{
    public class BookConstValue
    {
        /// <summary>
        /// epub书籍路径
        /// </summary>
        public static string EPUBBOOK_PATH
        {
            get { return SystemConstValueBiz.EPUBBOOK_PATH; }
        }

        /// <summary>
        /// 默认头像路径
        /// </summary>
        public static string DefaultBookLogo
        {
            get
            {
                // Only zh_CN gets the Chinese image and every other language gets the English one.
                // Both values are WPF pack URIs into the RalmeNix.UIResources assembly.
                if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() !=
                    AddinService.Enum.LanguageType.zh_CN)
                {
                    return "pack://application:,,,/RalmeNix.UIResources;component/Resources/Book/NoBookBackground_en.png";
                }
                return "pack://application:,,,/RalmeNix.UIResources;component/Resources/Book/NoBookBackground_cn.png";
            }
        }
    }
}
