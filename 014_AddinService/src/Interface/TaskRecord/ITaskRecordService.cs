using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.JsonModel.Topic.GetTopicSuggestList;
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace AddinService.Interface.TaskRecord
{
    /// <summary>
    /// 开放给iwb的接口
    /// </summary>
    public interface ITaskRecordService
    {
        /// <summary>
        /// 在主屏上显示答题情况
        /// </summary>
        /// <returns>用户控件</returns>
        UserControl GetAnswerStatics(OutdatedCourseRecord answerResultMode, Func<bool> isTaskInProgress, string layerKey);

        /// <summary>
        /// 导出活动统计
        /// </summary>
        void ExportAnswerStatice(object answerStaticsVm, string taskTitle, string className);

        /// <summary>
        /// 获取附件的视图
        /// </summary>
        /// <param name="bSetResMax">是否最大化单个资料</param>
        UserControl GetAddAttachControl(ObservableCollection<FileExt> fileList, bool bSetResMax = true);
    }
}
