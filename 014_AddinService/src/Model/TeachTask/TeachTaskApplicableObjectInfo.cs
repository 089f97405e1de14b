/*
 * Records how a teaching task applies to one class: whether it targets groups or resource groups,
 * its publish id, the group list, and flags such as resubmission, evaluation, auto send-back and
 * wrong-question collection. Most properties keep a backing field and raise a notification under
 * their own name. ClassName, StudentNumber and SelectedNumber are instead kept in the base class's
 * keyed SetValue/GetValue storage.
 */
using System.Collections.Generic;
using AddinService.Enum.TeachTask;
using RalmeNix.LaunchMVVM.Model;

namespace AddinService.Model.TeachTask
{
    /// <summary>
    /// 教学任务适用对象类。
    /// </summary>
    public class TeachTaskApplicableObjectInfo : ModelBase
    {
        private string _classId;
        private bool _isGroup;
        private bool _isResourceGroup;
        private string _publishId;
        private List<TeachTaskApplicableGroupInfo> _groupInfos;
        private bool _canResubmit;
        private bool _isAllowEval;
        private bool _autoSendBack;
        private bool _gleanWrongQuestion;

        /// <summary>
        /// 班级ID
        /// </summary>
        public string ClassId
        {
            set
            {
                _classId = value;
                this.RaisePropertyChanged("ClassId");
            }
            get { return _classId; }
        }

        /// <summary>
        /// 班级名称
        /// </summary>
        public string ClassName
        {
            set { SetValue("ClassName", value); }
            // Kept in the base class's keyed storage rather than in a field of this class.
            get { return GetValue<string>("ClassName"); }
        }

        /// <summary>
        /// 是否组
        /// </summary>
        public bool IsGroup
        {
            // IsGroup and IsResourceGroup are independent flags; nothing here stops both from
            // being true at once.
            set
            {
                _isGroup = value;
                this.RaisePropertyChanged("IsGroup");
            }
            get { return _isGroup; }
        }

        /// <summary>
        /// 是否资源组
        /// </summary>
        public bool IsResourceGroup
        {
            set
            {
                _isResourceGroup = value;
                this.RaisePropertyChanged("IsResourceGroup");
            }
            get { return _isResourceGroup; }
        }

        /// <summary>
        /// 课题任务发布序列ID
        /// </summary>
        public string PublishId
        {
            set
            {
                _publishId = value;
                this.RaisePropertyChanged("PublishId");
            }
            get { return _publishId; }
        }

        /// <summary>
        /// 课题任务适用组信息集合
        /// </summary>
        public List<TeachTaskApplicableGroupInfo> GroupInfos
        {
            set
            {
                _groupInfos = value;
                this.RaisePropertyChanged("GroupInfos");
            }
            // Created empty on first read. As a List, item changes raise no notification; only
            // replacing the list does.
            get { return _groupInfos ?? (_groupInfos = new List<TeachTaskApplicableGroupInfo>()); }
        }

        /// <summary>
        /// 允许学生重新提交（此标签当为课题任务时有用）
        /// </summary>
        public bool CanResubmit
        {
            set
            {
                _canResubmit = value;
                this.RaisePropertyChanged("CanResubmit");
            }
            get { return _canResubmit; }
        }

        public bool IsAllowEval
        {
            set
            {
                _isAllowEval = value;
                this.RaisePropertyChanged("IsAllowEval");
            }
            get { return _isAllowEval; }
        }

        /// <summary>
        /// 收到发送答案
        /// </summary>
        public bool AutoSendBack
        {
            set
            {
                _autoSendBack = value;
                this.RaisePropertyChanged("AutoSendBack");
            }
            get { return _autoSendBack; }
        }

        /// <summary>
        /// 考卷本地检错
        /// </summary>
        public bool GleanWrongQuestion
        {
            set
            {
                _gleanWrongQuestion = value;
                this.RaisePropertyChanged("GleanWrongQuestion");
            }
            get { return _gleanWrongQuestion; }
        }


        /// <summary>
        /// 学生总数
        /// </summary>
        public int StudentNumber
        {
            set { SetValue("StudentNumber", value); }
            get { return GetValue<int>("StudentNumber"); }
        }

        /// <summary>
        /// 已选学生人数
        /// </summary>
        public int SelectedNumber
        {
            // Stored under the key "SelectedStudentNumber", not "SelectedNumber", so anything
            // reading or writing this value by key must use that key.
            set { SetValue("SelectedStudentNumber", value); }
            get { return GetValue<int>("SelectedStudentNumber"); }
        }

        /// <summary>
        /// 是否兼容班级勾选全部信息错误。需要检查该班级下是否所有学生均为Check状态
        /// </summary>
        public bool NeedCheck { get; set; }
    }
}
