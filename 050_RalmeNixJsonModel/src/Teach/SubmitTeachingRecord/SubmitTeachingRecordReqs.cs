using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Teach.SubmitTeachingRecord
{
    /// <summary>
    /// Both lists may hold several entries, so one call can submit many records at once.
    /// </summary>
    [Portal(ProtalName = "submitTeachingRecord")]
    public class SubmitTeachingRecordReq : IReqBase
    {
        // 可多个
        public List<SysTeachLogRecord> sysTeachLogRecordList { get; set; }

        // 可多个
        public List<ResourceRecord> resourceRecordList { get; set; }
    }

    /// <summary>
    /// One teaching log entry. All fields are sent as strings, including ids and the record type.
    /// </summary>
    public class SysTeachLogRecord
    {
        /// <summary>
        /// Ids here are all lowercase, unlike ResourceRecord, so the JSON field names differ
        /// between the two record types.
        /// </summary>
        public string orgid { get; set; }

        /// <summary>
        /// Id of the user the log entry belongs to.
        /// </summary>
        public string userid { get; set; }

        /// <summary>
        /// Subject of the logged action, sent as a string id.
        /// </summary>
        public string subjectId { get; set; }

        ///<summary>
        /// 操作项ID
        ///</summary>
        public string recorditemid { get; set; }

        ///<summary>
        /// 日程ID
        ///</summary>
        public string scheduleid { get; set; }

        ///<summary>
        /// 学期id
        ///</summary>
        public string term { get; set; }

        ///<summary>
        /// 内建年级
        ///</summary>
        public string grade { get; set; }

        ///<summary>
        /// 课时ID
        ///</summary>
        public string coursehourid { get; set; }

        ///<summary>
        /// 备课资源包id
        ///</summary>
        public string coursewareid { get; set; }

        ///<summary>
        /// 记录类型
        ///</summary>
        public string recordtype { get; set; }
    }

    /// <summary>
    /// One use of a resource during a lesson, tied to a schedule, a resource package and a teaching
    /// step.
    /// </summary>
    public class ResourceRecord
    {
        ///<summary>
        ///日程ID
        ///</summary>
        public string scheduleId { get; set; }

        /// <summary>
        /// Id of the teacher who used the resource.
        /// </summary>
        public string teacherId { get; set; }

        ///<summary>
        ///上课资源包ID
        ///</summary>
        public string prepareLogId { get; set; }

        ///<summary>
        ///资源包名称
        ///</summary>
        public string prepareLogName { get; set; }

        ///<summary>
        ///教学过程ID
        ///</summary>
        public string processId { get; set; }

        ///<summary>
        ///教学过程名称
        ///</summary>
        public string processName { get; set; }

        ///<summary>
        ///资源编码
        ///</summary>
        public string contentNo { get; set; }

        ///<summary>
        ///资源名称
        ///</summary>
        public string contentName { get; set; }

        ///<summary>
        ///资源类型
        ///</summary>
        public string format { get; set; }

        ///<summary>
        ///播放活动时间
        ///</summary>
        public string playTime { get; set; }

        ///<summary>
        ///是否流文件
        ///</summary>
        public string isStreamFile { get; set; }
    }
}
