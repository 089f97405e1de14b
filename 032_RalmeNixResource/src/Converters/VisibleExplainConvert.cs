/*
 * Sets the visibility of a control bound to a student's answer list. It returns Visible once any
 * answer has answerType "1" and a userAnswer that FileUtils.IsImage accepts, and Collapsed
 * otherwise. Converting back yields null.
 */
using RalmeNix.JsonModel.PushResource.getContentTaskAnswer;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RalmeNix.Resource.Converters
{
    /// <summary>
    /// VisibleExplainConvert
    /// </summary>
    public class VisibleExplainConvert : IValueConverter
    {
        /// <summary>
        /// 学生答案转换
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility visible = Visibility.Collapsed;
            if (value == null) return visible;
            // Only a List<ContentAnswerInfo> or a subclass is examined. An array or any other
            // collection of answers gives Collapsed.
            if (value is List<ContentAnswerInfo>)
            {
                List<ContentAnswerInfo> answerList = value as List<ContentAnswerInfo>;
                bool isVisible = false;
                // An empty list never sets the flag, so it ends Collapsed. Example: with answers
                // of type "2" and then "1", where the second is an image, the loop stops at the
                // second item and returns Visible.
                foreach (var item in answerList)
                {
                    if (item.answerType == "1" && FileUtils.IsImage(item.userAnswer))
                    {
                        isVisible = true;
                        break;
                    }
                }
                if (isVisible) return Visibility.Visible;
            }
            return visible;
        }

        /// <summary>
        /// 反转
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
