/*
 * Pairs one student with that student's answer, answer status, comparison flag and annotated
 * snapshot for a task result view. Reading taskResult never yields null. The snapshot is an object
 * that JSON ignores and the client sets.
 */
using System;
using System.Xml.Serialization;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;

namespace RalmeNix.JsonModel.MicroCurriculum
{
    /// <summary>
    /// 任务结果学生信息
    /// </summary>
    public class TaskResultStuInfo : ModelBase
    {
        /// <summary>
        /// 学生ID
        /// </summary>
        public String studentId { set; get; }

        String _studentName;
        /// <summary>
        /// 学生姓名
        /// </summary>
        public String studentName
        {
            set
            {
                _studentName = value;
                RaisePropertyChanged("studentName");
            }
            get { return _studentName; }
        }

        /// <summary>
        /// Typed as Object, so the property accepts any value and the binding decides how to show
        /// it.
        /// </summary>
        Object resultSnapShot;
        /// <summary>
        /// 批注后的截图
        /// </summary>
        [JsonIgnore]
        public Object ResultSnapShot
        {
            set
            {
                resultSnapShot = value;
                RaisePropertyChanged("ResultSnapShot");
            }
            get { return resultSnapShot; }
        }

        /// <summary>
        /// 是否比较过   1、已概览比较过；2、未比较过；
        /// </summary>
        public String everCompared
        {
            // everCompared is a plain property, so bindings are not told when it changes.
            set;
            get;
        }

        TaskResultInfo _taskResult;
        /// <summary>
        /// 作答结果
        /// </summary>
        public TaskResultInfo taskResult
        {
            set
            {
                _taskResult = value;
                RaisePropertyChanged("taskResult");
            }
            get
            {
                // Creates a fresh TaskResultInfo when none is set, including after null is
                // assigned. This fallback raises no taskResult notification.
                return _taskResult ?? (_taskResult = new TaskResultInfo());
            }
        }
        String _status;
        /// <summary>
        /// 作答状态
        /// </summary>
        public String status
        {
            set
            {
                _status = value;
                RaisePropertyChanged("status");
            }
            get { return _status; }
        }

    }
}
