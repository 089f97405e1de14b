/*
 * Defines the request and response for publishBatchMicroCourse. The request nests its settings.
 * Each MicroCourse names a micro course, course hour and schedule, and lists the classes it is
 * published to. Each MicroCourseClassList adds timing and resubmit rules plus task groups, and
 * each SaveTaskGroupInfo lists its students. The response returns only a ServerResult.
 */
namespace RalmeNix.JsonModel.MicroCurriculum.PublishBatchMicroCourse
{
    #region 请求
    using Enum = RalmeNix.JsonModel.Enum;
    using global::System;
    using global::System.Collections.Generic;
    using MelroRex.LaunchUtils;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.PublicBaseClass;
    using RalmeNix.JsonModel.Topic.PublishTopic;

    /// <summary>
    /// The Portal attribute binds this request to the "publishBatchMicroCourse" call;
    /// IsFilterWhenPreviewTeach is set false so the call is not filtered in preview teaching.
    /// </summary>
    [Portal(ProtalName = "publishBatchMicroCourse", Module = RalmeNix.JsonModel.Enum.ModuleEnum.Default, IsFilterWhenPreviewTeach = false)]
    public class PublishBatchMicroCourseReq : IReqBase
    {
        /// <summary>
        ///     微课列表
        /// </summary>
        public List<MicroCourse> microCourseList { get; set; }
    }
    /// <summary>
    /// 	microCourseClassList
    /// </summary>
    public class MicroCourseClassList: ClassInfoBase
    {
        /// <summary>
        /// Defaults to "1", so a fresh instance reports "1" until the caller assigns another value.
        /// </summary>
        private string _isTimeLimit="1";
        public string isTimeLimit
        {
            get { return _isTimeLimit; }
            set { _isTimeLimit = value; }
        }

        /// <summary>
        /// 限时分组时间（秒）
        /// </summary>
        public string limitTime { get; set; }
        /// <summary>
        /// 1	 可能重做
        /// 0	不可重做
        /// </summary>
        private string _canReSubmit="0";
        /// <summary>
        /// Defaults to "0" through the field above. The getter and setter add no checks, so any
        /// string, including null, passes through unchanged.
        /// </summary>
        public string canReSubmit
        {
            get { return _canReSubmit; }
            set { _canReSubmit = value; ; }
        }

        public string isAllowEval { get; set; }
        /// <summary>
        /// 微课ID
        /// </summary>
        public string microCourseId { get; set; }
        /// <summary>
        /// 任务分组列表
        /// </summary>
        public List<SaveTaskGroupInfo> taskGroupList { get; set; }
        /// <summary>
        /// 记录批量发布的微课中的发布班级是否存在错题收集组
        /// </summary>
        public string errorCollectionFlag { get; set; }
        /// <summary>
        /// controltype, finishTime, isTimeRelease and timeReleaseTime have no defaults, so each
        /// stays null unless assigned.
        /// </summary>
        public string controltype { get; set; }
        public string finishTime { get; set; }
        public string isTimeRelease { get; set; }
        public string timeReleaseTime { get; set; }
    }

    /// <summary>
    /// 	taskGroupList
    /// </summary>
    public class SaveTaskGroupInfo:GroupInfoBase
    {
        /// <summary>
        /// student4GroupList below is a public field rather than a property, unlike taskId.
        /// </summary>
        public string taskId { get; set; }
        /// <summary>
        /// 分组学生列表
        /// </summary>
        public List<Student4Group> student4GroupList;
    }

    /// <summary>
    /// 	microCourseList
    /// </summary>
    public class MicroCourse
    {
        public string courseHourId { get; set; }
        /// <summary>
        /// Holds one entry per class the course is published to, and each entry carries its own
        /// limit, resubmit and task-group settings.
        /// </summary>
        public List<MicroCourseClassList> microCourseClassList { get; set; }
        public string microCourseId { get; set; }
        public string scheduleId { get; set; }
    }
    #endregion
    #region 响应
    [Portal(ProtalName = "publishBatchMicroCourse")]
    public class PublishBatchMicroCourseResp: IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
    #endregion
}
