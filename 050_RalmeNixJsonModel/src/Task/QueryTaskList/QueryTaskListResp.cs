/*
 * Task-list reply and its row models. QueryTaskListResp holds taskList and gives taskNum as a
 * string. Each Task row mixes serialized fields with client-only view state, and its classList and
 * subTaskList are ObservableCollections, so bound lists track additions and removals. SubTask rows
 * carry read-shape TaskQueryClass entries.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Task.CommonModel;
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RalmeNix.JsonModel.Task.QueryTaskList
{
    /// <summary>
    /// 查询教师端作业列表响应对象
    /// </summary>
    [Portal(ProtalName = "queryTaskList")]
    public class QueryTaskListResp:IRespBase
    {
        public string taskNum { get; set; }
        public List<Task> taskList { get; set; }
        public ServerResult serverResult { get; set; }
    }

    /// <summary>
    /// Inside this namespace, the simple name Task resolves to this row model.
    /// </summary>
    public class Task:ModelBase
    {
        public string courseTaskId { get; set; }
        public string taskCode { get; set; }
        public string courseHourId { get; set; }
        public string taskTitle { get; set; }
        public string taskType { get; set; }
        public string activityType { get; set; }
        public string sectionType { get; set; }
        public string status { get; set; }
        public string limitTime { get; set; }
        public string timeActivity { get; set; }
        public string beginTime { get; set; }
        public string endTime { get; set; }
        public string createTime { get; set; }
        public string creatorId { get; set; }
        public string lastModifyTime { get; set; }
        public int sequenceNo { get; set; }
        public string schedule { get; set; }
        public string taskView { get; set; }
        public ObservableCollection<TaskSuitClass> classList { get; set; }
        public ObservableCollection<SubTask> subTaskList { get; set; }
        public bool enable { get; set; }
        public int showSeq { get; set; }
        //列表zip包版本
        public string versionNum { get; set; }
        /// <summary>
        /// IsChildExpanded and IsWorking live in ModelBase's keyed value store through GetValue and
        /// SetValue, and are skipped by JSON, so they hold only client view state.
        /// </summary>
        [JsonIgnoreAttribute]
        public bool IsChildExpanded
        {
            get { return GetValue<bool>("IsChildExpanded"); }
            set { SetValue("IsChildExpanded", value); }
        }
        [JsonIgnoreAttribute]
        public bool IsWorking
        {
            get { return GetValue<bool>("IsWorking"); }
            set { SetValue("IsWorking", value); }
        }
        /// <summary>
        /// Plain auto-property that is also ignored by JSON; changing it raises no notification.
        /// </summary>
        [JsonIgnoreAttribute]
        public bool IsNew { get; set; }

        /// <summary>
        /// Derived from schedule with float.TryParse, which uses the current culture and yields 0
        /// on failure: "0.75" gives 0.75, while null or "abc" gives 0. It has no setter, so
        /// deserialization cannot set it, and because schedule is a plain auto-property, bindings
        /// on Progress do not refresh when schedule changes.
        /// </summary>
        public float Progress
        {
            get
            {
                float val = 0;
                float.TryParse(schedule,out val);
                return val;
            }
        }
    }

    /// <summary>
    /// Sub-task row: only TopicTaskId notifies, through its backing field, while IsWorking uses the
    /// keyed store and is skipped by JSON.
    /// </summary>
    public class SubTask : ModelBase
    {
        private string _topicTaskId;

        public string contentId { get; set; }
        public string courseTaskId { get; set; }
        public string subCourseTaskId { get; set; }
        public string TopicTaskId
        {
            get
            {
                return _topicTaskId;
            }
            set
            {
                _topicTaskId = value;
                RaisePropertyChanged("TopicTaskId");
            }
        }
        public string createTime { get; set; }
        public string description { get; set; }
        public string lastModifyTime { get; set; }
        public string publishId { get; set; }
        public string secondActivityType { get; set; }
        public string subActivityType { get; set; }
        public string subtaskTitle { get; set; }
        public List<TaskQueryClass> classList { get; set; }
        [JsonIgnoreAttribute]
        public bool IsWorking
        {
            get { return GetValue<bool>("IsWorking"); }
            set { SetValue("IsWorking", value); }
        }
    }
}
