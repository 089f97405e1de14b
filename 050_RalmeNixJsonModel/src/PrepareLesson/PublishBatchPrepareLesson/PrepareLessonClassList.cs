/*
 * Models the payload for publishing pre-lessons. Each PrepareLesson names a lesson, course hour
 * and schedule and lists per-class settings; each class entry lists its task groups, and each
 * group lists its students. The PrepareLesson declared here is a separate type from the editable
 * one in the parent namespace, and inside this namespace the name resolves to this one.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.PublicBaseClass;
using RalmeNix.JsonModel.Topic.PublishTopic;
using RalmeNix.LaunchMVVM.Model;
using MelroRex.LaunchUtils;
using Newtonsoft.Json;
using RalmeNix.JsonModel.Attributes;

namespace RalmeNix.JsonModel.PrepareLesson.PublishBatchPrepareLesson
{
    #region  一个班班级实体
    public class PrepareLessonClassList : ClassInfoBase
    {
        /// <summary>
        /// Starts as "1", so an entry whose JSON has no isTimeLimit keeps that value.
        /// </summary>
        private string _isTimeLimit = "1";//默认时间限制为是

        /// <summary>
        /// Starts as "0", so canReSubmit stays "0" unless it is set or present in the JSON.
        /// </summary>
        private string _canReSubmit = "0";

        /// <summary>
        /// 任务是否被错题收集
        /// </summary>
        public string errorCollectionFlag { get; set; }
        /// <summary>
        /// 课控类型
        /// </summary>
        public string controltype { get; set; }
        /// <summary>
        /// 完成时间
        /// </summary>
        public string finishTime { get; set; }
        /// <summary>
        /// 是否定时发布
        /// </summary>
        public string isTimeRelease { get; set; }
        /// <summary>
        /// 定时发布时间
        /// </summary>
        public string timeReleaseTime { get; set; }
        /// <summary>
        /// 是否有时间限制
        /// </summary>
        public string isTimeLimit
        {
            get
            {
                return _isTimeLimit;
            }
            set
            {
                _isTimeLimit = value;
            }
        }
        /// <summary>
        /// 时间限制
        /// </summary>
        public string limitTime { get; set; }


        /// <summary>
        /// 是否允许再次提交
        /// </summary>
        public string canReSubmit
        {
            get
            {
                return _canReSubmit;
            }
            set
            {
                _canReSubmit = value;
            }
        }

        /// <summary>
        /// 是否允许评点
        /// </summary>
        public string isAllowEval { get; set; }

        /// <summary>
        /// 预习任务Id
        /// </summary>
        public string prepareLessonId { get; set; }

        /// <summary>
        /// Each group carries a task id and its students in student4GroupList.
        /// </summary>
        public List<SaveTaskGroupInfo> taskGroupList { get; set; }
    }
    #endregion

    #region 创建班级任务二维数组一级数组【小组信息】实体
    public class SaveTaskGroupInfo : GroupInfoBase
    {
        /// <summary>
        /// A public field, not a property; Newtonsoft.Json serializes it all the same.
        /// </summary>
        public List<Student4Group> student4GroupList;

        public string taskId { get; set; }
    }
    #endregion

    #region  预放任务实体
    /// <summary>
    /// Within this namespace, this name hides the editable PrepareLesson from the parent namespace,
    /// so publishBatchPrepareLessonReq's list uses this type.
    /// </summary>
    public class PrepareLesson
    {
        /// <summary>
        /// 课时ID
        /// </summary>
        public string courseHourId { get; set; }

        /// <summary>
        /// 班级数据
        /// </summary>
        public List<PrepareLessonClassList> prepareLessonClassList { get; set; }
        /// <summary>
        /// 预习ID
        /// </summary>
        public string prepareLessonId { get; set; }

        /// <summary>
        /// 课表ID
        /// </summary>
        public string scheduleId { get; set; }
    }
    #endregion
}
