/*
 * Returns one of three localized labels from two bound flags. A false first flag gives the
 * score-type label. Otherwise the second flag picks the single-select or the multiple-select
 * label. An unset first value reads as false, so the score-type label is also shown while the
 * bindings are still unresolved.
 */
using System;
using System.Windows.Data;
using RalmeNix.GlobalLanguage;
using System.Windows;

namespace RalmeNix.TeachTaskPlayer.Converts
{
    /// <summary>
    /// 是否选择浏览块转换器
    /// </summary>
    public class IsChoiseBrowseConverter : IMultiValueConverter
    {
        /// <summary>
        /// 转换值
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool isgroup =false;
            //是否为合作成果布置
            if (values != null && values[0] != DependencyProperty.UnsetValue)
            {
                isgroup = System.Convert.ToBoolean(values[0]);
            }
            // Returning here means the second value is never read when the first flag is false or
            // unset.
            if (!isgroup)//如果是合作成果布置的小组情况
            {
                return LanguageFactory.GetStringByKey("GlobalLanguage_ScoreType");
            }
            bool ischoice = false;
            //是否多选
            if (values[1] != DependencyProperty.UnsetValue)
            {
                ischoice = System.Convert.ToBoolean(values[1]);
            }
            // An unset second value leaves ischoice false. So true followed by an unset value
            // gives the single-select label.
            if (!ischoice)//如果是单选
            {
                return LanguageFactory.GetStringByKey("GlobalLanguage_SingleSectionSelect");
            }
            else//多选
            {
                return LanguageFactory.GetStringByKey("GlobalLanguage_MultipleSelect");
            }
        }

        /// <summary>
        /// 反转换值
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {

            return null;
        }
    }
}
