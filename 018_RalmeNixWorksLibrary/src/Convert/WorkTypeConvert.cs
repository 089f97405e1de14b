/*
 * Turns a work type code into a localized label, reading some labels from this library's language
 * keys and others from the global language factory. The code is matched through ToString, so a
 * number or a string from 1 to 6 both work. Other codes give an empty string, and a null value
 * gives the WorkType1 label.
 */
using System;
using System.Windows.Data;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.WorksLibrary.Language;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.WorksLibrary.Convert
{
    /// <summary>
    /// 作品类型转换器
    /// </summary>
    public class WorkTypeConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                var eleType = value.ToString();

                var btType = string.Empty;
                // Cases 2 and 4 use the global LanguageKeys properties, while case 3 looks its
                // text up by a key string through GetStringByKey.
                switch (eleType)
                {
                        //说课文稿
                    case "1":
                        btType = Language.LanguageFactory.LanguageKeys.WorkType1;//"说课文稿";
                        break;
                        //课堂思维导图
                    case "2":
                        btType = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_MindMap;//"思维导图";
                        break;
                        //课堂微视频
                    case "3":
                        btType = GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_MicroVideo");//"微视频";
                        break;
                        //课堂图片
                    case "4":
                        btType = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Picture;//"图片";
                        break;
                        //课堂拍照
                    case "5":
                        btType = Language.LanguageFactory.LanguageKeys.WorkType5;//"拍照";
                        break;
                        //课堂巡视
                    case "6":
                        btType = Language.LanguageFactory.LanguageKeys.WorkType6;//"巡视";
                        break;
                }
                return btType;
            }

            // Null falls back to the first type's label, unlike an unknown code, which returns an
            // empty string.
            return Language.LanguageFactory.LanguageKeys.WorkType1;

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
