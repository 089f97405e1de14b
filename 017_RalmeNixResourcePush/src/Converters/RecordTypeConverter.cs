using System;
using System.Globalization;
using System.Windows.Data;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.ResourcePush.Converters
{
    /// <summary>
    /// 类型转换器
    /// </summary>
    public class RecordTypeConverter : IValueConverter
    {
        /// <summary>
        /// 时间类型转换成字符串
        /// </summary>
        /// <param name="value">时间类型</param>
        /// <param name="targetType">目标类型</param>
        /// <param name="parameter">参数</param>
        /// <param name="culture">区域</param>
        /// <returns>类型</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                // Null shows as empty text rather than the Other label.
                return "";
            }
            string recordType = value.ToString();
            string convertString;
            switch (recordType)
            {
                case "16":
                    convertString = LanguageFactory.LanguageKeys.GlobalLanguage_Preview;
                    break;
                case "9":
                    convertString = LanguageFactory.LanguageKeys.GlobalLanguage_GroupDiscussion;
                    break;
                case "2":
                    convertString = LanguageFactory.LanguageKeys.GlobalLanguage_TestPaper;
                    break;
                case "19":
                    convertString = LanguageFactory.LanguageKeys.GlobalLanguage_GameExercise;
                    break;
                case "20":
                    convertString = LanguageFactory.LanguageKeys.GlobalLanguage_MindMap;
                    break; ;
                // Code 5 has no kind of its own here: it gets the Other label, as the icon
                // converter gives it the Play icon of unlisted codes.
                case "5":
                    convertString = LanguageFactory.LanguageKeys.GlobalLanguage_Other;
                    break;
                case "8":
                    convertString = LanguageFactory.LanguageKeys.GlobalLanguage_Other;
                    break;
                case "22":
                    convertString = LanguageFactory.LanguageKeys.GlobalLanguage_MicroCourse;
                    break;
                default:
                    // Unlisted codes use the same Other label as code 8.
                    convertString = LanguageFactory.LanguageKeys.GlobalLanguage_Other;
                    break;
            }
            return convertString;
        }

        /// <summary>
        /// 不可逆出
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="targetType">类型</param>
        /// <param name="parameter">附加参数</param>
        /// <param name="culture">本地化信息</param>
        /// <returns>异常</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Write-back is ignored by returning null rather than throwing, unlike the icon
            // converter.
            return null;
        }
    }
}
