/*
 * Describes a teaching task: its identifiers, title, publish batch, status, category and display
 * settings, activity window, filter ids and child steps. Most members are auto-properties that
 * raise no change notification; only TeachChildTaskInfos and IsChildExpanded notify. Bindings to
 * the other members therefore see only the values present when the binding reads them. Close
 * raises CloseEvent with the task itself as the argument.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using RalmeNix.LaunchMVVM.Model;
using AddinService.EventHandler.Resource;
using RalmeNix.JsonModel.Interface;
using AddinService.Enum.TeachTask;
using System.Windows;

namespace AddinService.Model.TeachTask
{
    /// <summary>
    /// 教学任务信息类。
    /// </summary>
    public class TeachTaskInfo : ModelBase
    {
        /// <summary>
        /// A public field rather than a property: the constructor sets it to true, and as a field
        /// it raises no notification and cannot be a target of WPF binding paths.
        /// </summary>
        public bool IsActiveTimeNoLimit;
        private List<TeachTaskSuitClass> _suitClasses;
        private ObservableCollection<TeachChildTaskInfo> _teachChildTaskInfos;

        /// <summary>
        /// 任务Id
        /// </summary>
        public string TaskId { get; set; }

        /// <summary>
        /// 任务代码
        /// </summary>
        public string TaskCode { get; set; }

        /// <summary>
        /// 通用资源包ID
        /// </summary>
        public string PackageId { get; set; }

        /// <summary>
        /// 通用资源版本号
        /// </summary>
        public string VersionNum { get; set; }

        /// <summary>
        /// 任务标题
        /// </summary>
        public string TaskTitle { get; set; }

        /// <summary>
        /// 发布批次号
        /// </summary>
        public string PublishId { get; set; }

        /// <summary>
        /// 任务状态
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// 任务序号
        /// </summary>
        public int SortNumber { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateTime { get; set; }

        /// <summary>
        /// 教学任务类型（个人任务、组任务、课题任务、校本任务）
        /// </summary>
        public TeachTaskCategory TeachTaskCategory { get; set; }

        /// <summary>
        /// 活动起始时间
        /// </summary>
        public DateTime ActiveStartTime { get; set; }

        /// <summary>
        /// 活动终止时间
        /// </summary>
        public DateTime ActiveEndTime { get; set; }

        /// <summary>
        /// 适用于班级集合
        /// </summary>
        public List<TeachTaskSuitClass> SuitClasses
        {
            set
            {
                _suitClasses = value;
            }
            // Created empty on first read. Unlike TeachChildTaskInfos, the setter raises no
            // notification.
            get { return _suitClasses ?? (_suitClasses = new List<TeachTaskSuitClass>()); }
        }

        /// <summary>
        /// 教学任务类型（常规任务、课题任务等）
        /// </summary>
        public TeachTaskType TeachTaskType { get; set; }

        /// <summary>
        /// 教学任务展示类型（传统、游戏化）
        /// </summary>
        public TeachTaskShowType TeachTaskShowType { get; set; }

        /// <summary>
        /// 展示版式
        /// </summary>
        public TeachTaskShowModel TeachTaskShowModel { get; set; }

        /// <summary>
        /// 使用环境
        /// </summary>
        public TeachTaskUsageEnvironment TeachTaskUsageEnvironment { get; set; }

        /// <summary>
        /// 任务部件（auto、manual）
        /// </summary>
        public TeachTaskPart TeachTaskPart { get; set; }

        /// <summary>
        /// 课题子任务集合
        /// </summary>
        public ObservableCollection<TeachChildTaskInfo> TeachChildTaskInfos
        {
            set
            {
                _teachChildTaskInfos = value;
                RaisePropertyChanged("TeachChildTaskInfos");
            }
            // Lazily created like SuitClasses, but replacing it raises "TeachChildTaskInfos".
            get { return _teachChildTaskInfos ?? (_teachChildTaskInfos = new ObservableCollection<TeachChildTaskInfo>()); }
        }

        /// <summary>
        /// 子任务界面是否扩展
        /// </summary>
        public bool IsChildExpanded
        {
            set { SetValue("IsChildExpanded", value); }
            // Kept in the base class's keyed storage under "IsChildExpanded".
            get { return GetValue<bool>("IsChildExpanded"); }
        }

        #region 筛选属性 begin

        /// <summary>
        /// 学科ID
        /// </summary>
        public string SubjectId { get; set; }

        /// <summary>
        /// 册别Id
        /// </summary>
        public string TermId { get; set; }

        /// <summary>
        /// 年级段Id
        /// </summary>
        public string GradeId { get; set; }

        /// <summary>
        /// 学段Id
        /// </summary>
        public string SchoolSection { get; set; }

        #endregion 筛选属性 end

        /// <summary>
        /// 更新后的附加对象
        /// </summary>
        public object AddInfo { get; set; }

        /// <summary>
        /// 关闭窗口事件
        /// </summary>
        public event CloseEventHandler CloseEvent;

        /// <summary>
        /// Virtual, so a subclass can change closing. An override that does not call the base skips
        /// raising CloseEvent.
        /// </summary>
        public virtual void Close()
        {
            // Checks for subscribers first, because invoking an event with no handlers throws
            // NullReferenceException.
            if (CloseEvent != null)
            {
                CloseEvent(this);
            }
        }

        public TeachTaskInfo()
        {
            // New tasks start with Status "1" and no activity time limit. ActiveStartTime and
            // ActiveEndTime stay at DateTime.MinValue until set.
            this.Status = "1";
            IsActiveTimeNoLimit = true;
        }
    }
}
