/*
 * Decides whether a student result's correct button is shown. Convert collapses it for some
 * records and otherwise passes through the view model's own CorrectButtonVisibility. It first
 * rejects any value that is not a StudentPaperReslutViewModel, then checks the result parameter's
 * SourceType and ContentType, then scans the paper's levels. The first rule that matches returns
 * Collapsed, so the view model's setting is used only when none match.
 */
using System;
using System.Windows.Data;
using RalmeNix.Paper.ViewModel.StudentPaperResult;
using System.Windows;
using MelroRex.LaunchUtils;
using AddinService.Model.Paper;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.JsonModel.Paper.GetPaperInfo;

namespace RalmeNix.Paper.ResourceConvert
{
    [ValueConversion(typeof(StudentPaperReslutViewModel), typeof(Visibility))]
    public class CorrectButtonVisibilityConvert : IValueConverter
    {
        

        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            

            // Bound values of any other type, including null, hide the button.
            if (!(value is StudentPaperReslutViewModel))
            {
                return Visibility.Collapsed;
            }
            StudentPaperReslutViewModel model = value as StudentPaperReslutViewModel;
            bool tempIsUpgradeExcercise=false;

            if (model.StudentResultParam != null)
            {
                String studentParam=(model.StudentResultParam as StaticParamBase).SourceType;
                // Results whose SourceType matches the string form of the task result or group
                // task result record type hide the button, before content type or levels are
                // looked at.
                if( String.Equals(EnumUtils.EnumToString(JsonModel.TaskRecord.GetRecordOfTeachingActivity.RecordTypeEnum.SourceType_TaskResult), studentParam)
                    ||String.Equals(EnumUtils.EnumToString(JsonModel.TaskRecord.GetRecordOfTeachingActivity.RecordTypeEnum.SourceType_GroupTaskResult), studentParam))
                {
                    return Visibility.Collapsed;
                }else if(EnumUtils.EnumToString(ResourceTypeEnum.ContentType_PhotographPaper).Equals((model.StudentResultParam as StaticParamBase).ContentType))
                {
                    return Visibility.Collapsed;
                }
            }

            if (model.PaperInfo != null&&model.PaperInfo.paperLevelList!=null)
            {
                // The loop does not stop at the first match; any selected level that is an upgrade
                // exercise sets the flag, and levels that are not selected are ignored.
                foreach (PaperLevel item in model.PaperInfo.paperLevelList)
                {
                    if (item.IsSelectLeveled)
                    {
                        if (item.IsUpgradeExcercise)
                        {
                            tempIsUpgradeExcercise=true;
                        }
                    }
                    
                }
            }

            if (tempIsUpgradeExcercise)
            {
                return Visibility.Collapsed;
            }


            return (value as StudentPaperReslutViewModel).CorrectButtonVisibility; 
        }

        /// <summary>
        /// Returns null; nothing is converted back to the view model.
        /// </summary>
        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
