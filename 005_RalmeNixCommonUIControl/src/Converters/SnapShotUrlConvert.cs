/*
 * Picks the image source for a student's answer. With no snapshot it is a local NoAnswer or Answer
 * picture under the application folder. An mp3 snapshot gives an audio icon, and any other
 * snapshot gives its server address.
 */
using System;
using static RalmeNix.JsonModel.Paper.QuestionAnswerStats.GetQuestionAnswerStatsResp;
using System.Windows.Data;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.ServerConfig;

namespace RalmeNix.CommonUIControl.Converters
{
    public class SnapShotUrlConvert : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return AppDomain.CurrentDomain.BaseDirectory + "Themes\\Images\\QuestionImage\\Buttons\\NoAnswer.png";
            }
            if (!(value is UserAnswerInfo))
            {
                return AppDomain.CurrentDomain.BaseDirectory + "Themes\\Images\\QuestionImage\\Buttons\\NoAnswer.png";
            }

            var stu = value as UserAnswerInfo;

            // Without a snapshot, a non-empty answer text still counts as answered and shows
            // Answer.png.
            if (string.IsNullOrEmpty(stu.snapShotUrl))
            {
                if (string.IsNullOrEmpty(stu.answer))
                {
                    return AppDomain.CurrentDomain.BaseDirectory + "Themes\\Images\\QuestionImage\\Buttons\\NoAnswer.png";
                }
                return AppDomain.CurrentDomain.BaseDirectory + "Themes\\Images\\QuestionImage\\Buttons\\Answer.png";
            }
            // The extension test ignores case, so "a.MP3" and "a.mp3" both get the audio icon. Its
            // path is built from SystemConstValue.CURRENT_PATH_RIGHT with forward slashes rather
            // than from the application folder.
            if(FileUtils.GetFileExtNonePoint(stu.snapShotUrl).ToLower() =="mp3")
            {
                return SystemConstValue.CURRENT_PATH_RIGHT + "Themes/Images/Button/hotAudio.png";
            }
            return ServerUriService.GetServerUriByRelativePathOrFileId(stu.snapShotUrl, null);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
