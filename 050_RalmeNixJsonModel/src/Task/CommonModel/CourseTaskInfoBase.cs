/*
 * Fields shared by both task shapes. CourseTaskInfoSave and CourseTaskInfoQuery derive from this
 * class and differ only in the element type of subTaskList. Times are plain strings and are not
 * parsed here; sequenceNo is an int, so a missing value becomes 0.
 */
using RalmeNix.LaunchMVVM.Model;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Task.CommonModel
{
    public class CourseTaskInfoBase:ModelBase
    {
        public string courseHourId { get; set; }
        public string courseTaskId { get; set; }
        public string taskCode { get; set; }
        public string versionNum { get; set; }
        public string createTime { get; set; }
        public string lastModifyTime { get; set; }
        public string taskTitle { get; set; }
        public string taskType { get; set; }
        public string activityType { get; set; }
        public string sectionType { get; set; }
        public string status { get; set; }
        public string timeActivity { get; set; }
        public string beginTime { get; set; }
        public string endTime { get; set; }
        public int sequenceNo { get; set; }

        public string subjectId { get; set; }
        public string grade { get; set; }
        public string term { get; set; }
        public string schoolSection { get; set; }
        /// <summary>
        /// Per-class view rows for the task; TaskSuitClass notifies bindings only when taskView
        /// changes.
        /// </summary>
        public List<TaskSuitClass> classList { get; set; }
    }
}
