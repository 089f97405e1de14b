/*
 * View-model data for releasing a resource to a class. ReleaseClass holds the per-class release
 * settings, its groups and its selected conditions; ReleaseGroup holds a group's students and
 * resources; ReleaseCondition is a named selection with its own groups. Property setters raise
 * change notifications so bound UI refreshes. The matching ...Enable flags are plain
 * auto-properties with no notification. ReleaseClass's Tasks and Groups are created on first read.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.JsonModel.Topic;
using RalmeNix.JsonModel.PublicBaseClass;

using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.CommonUIControl.ReleaseControl.ServiceClass
{
    /// <summary>
    /// 班级信息
    /// </summary>
    public class ReleaseClass : ClassInfoBase
    {
        private ObservableCollection<ReleaseCondition> _tasks;
        private bool _allowRank;
        private bool _allowRepeatSumbit;
        private string _releaseTime;
        private string _finishedTime;
        private int _limitMin;
        private bool _errQueCollectNow;
        private ObservableCollection<ReleaseGroup> _groups;
        /// <summary>
        /// Starts as "0" rather than null.
        /// </summary>
        private string timeActivity = "0";
        /// <summary>
        /// A new class starts with both time checks, grouping and ranking switched on. Every other
        /// flag stays false and LimitMin stays 0.
        /// </summary>
        public ReleaseClass()
        {
            ReleaseTimeEnable = true;
            FinishedTimeEnable = true;
            AllowGroup = true;
            AllowRank = true;
        }
        /// <summary>
        /// 班级选中的条件列表
        /// </summary>
        public ObservableCollection<ReleaseCondition> Tasks
        {
            // Created on first read, so readers never get null, even after null is assigned.
            get { return _tasks ?? (_tasks = new ObservableCollection<ReleaseCondition>()); }
            // Uses the base UpdateProper helper, unlike the other setters, which assign the field
            // and call RaisePropertyChanged directly.
            set { UpdateProper(ref _tasks, value, "Tasks"); }
        }

        public ObservableCollection<ReleaseGroup> Groups
        {
            // Created on first read like Tasks. NormalGetClassInfo assigns the output of
            // GetGroupMsg here.
            get { return _groups ?? (_groups = new ObservableCollection<ReleaseGroup>()); }
            set
            {
                // Notifies every time, even when the same collection is assigned again.
                _groups = value;
                RaisePropertyChanged("Groups");
            }
        }
        /// <summary>
        /// 允许学生排名
        /// </summary>
        public bool AllowRank
        {
            get { return _allowRank; }
            set
            {
                _allowRank = value;
                RaisePropertyChanged("AllowRank");
            }
        }

        /// <summary>
        /// Auto-properties like this one raise no change notification, so a binding will not see
        /// later changes.
        /// </summary>
        public bool AllowRankEnable { get; set; }
        /// <summary>
        /// 允许学生重复提交
        /// </summary>
        public bool AllowRepeatSumbit
        {
            get { return _allowRepeatSumbit; }
            set
            {
                _allowRepeatSumbit = value;
                RaisePropertyChanged("AllowRepeatSumbit");
            }
        }
        public bool AllowRepeatSumbitEnable { get; set; }
        /// <summary>
        /// 资源发布时间
        /// </summary>
        public string ReleaseTime
        {
            // Kept as text; CheckTime parses it with DateTime.TryParse, so a value that does not
            // parse fails validation.
            get { return _releaseTime; }
            set
            {
                _releaseTime = value;
                RaisePropertyChanged("ReleaseTime");
            }
        }
        /// <summary>
        /// When true, CheckTime also checks that the release time is before the finish time.
        /// </summary>
        public bool ReleaseTimeEnable { get; set; }
        /// <summary>
        /// Defaults to true in the constructor. In NormalGetClassInfo, grouping is decided by
        /// SystemCfg.AllowGroup, not by this property.
        /// </summary>
        public bool AllowGroup { get; set; }
        /// <summary>
        /// 资源截止时间
        /// </summary>
        public string FinishedTime
        {
            get { return _finishedTime; }
            set
            {
                _finishedTime = value;
                RaisePropertyChanged("FinishedTime");
            }
        }

        /// <summary>
        /// When true, CheckTime requires FinishedTime to be a parsable time no earlier than now.
        /// </summary>
        public bool FinishedTimeEnable { get; set; }
        /// <summary>
        /// 错题是否立即收集
        /// </summary>
        public bool ErrQueCollectNow
        {
            get { return _errQueCollectNow; }
            set
            {
                _errQueCollectNow = value;
                RaisePropertyChanged("ErrQueCollectNow");
            }
        }
        public bool ErrQueCollectNowEnable { get; set; }
        /// <summary>
        /// 限定时间（分钟）
        /// </summary>
        public int LimitMin
        {
            get { return _limitMin; }
            set
            {
                _limitMin = value;
                RaisePropertyChanged("LimitMin");
            }
        }
        /// <summary>
        /// 限定时间是否可用
        /// </summary>
        public bool LimitMinEnable { get; set; }

        /// <summary>
        /// 时间分割
        /// </summary>
        public string TimeActivity
        {
            get { return timeActivity; }
            set
            {
                timeActivity = value;
                RaisePropertyChanged("TimeActivity");
            }
        }

        /// <summary>
        /// Set by NormalGetClassInfo from the server's team count: true when totalTeam is above 0.
        /// </summary>
        public bool isGroup { get; set; }
    }

    /// <summary>
    /// 班级学生信息
    /// </summary>
    [Serializable]
    public class ReleaseGroup : GroupInfoBase
    {
        /// <summary>
        /// 小组内所有学生
        /// </summary>
        public List<StudentInfoBase> Students { get; set; }
        /// <summary>
        /// 小组资源
        /// </summary>
        public List<TopicResource> Resources { get; set; }
    }

    /// <summary>
    /// 筛选条件
    /// </summary>
    [Serializable]
    public class ReleaseCondition : ViewModelBase, ICloneable
    {
        /// <summary>
        /// Clone copies Id and Name, but not ClassId.
        /// </summary>
        public string ClassId { get; set; }
        public string Name { get; set; }
        public string Id { get; set; }

        /// <summary>
        /// Unlike ReleaseClass.Groups, this is not created on read and can be null.
        /// </summary>
        private ObservableCollection<ReleaseGroup> _groups;
        public ObservableCollection<ReleaseGroup> Groups
        {
            get
            {
                return _groups;
            }
            set
            {
                _groups = value;
                RaisePropertyChanged("Groups");
            }
        }

        private bool _isFileView;
        public bool IsFileView
        {
            get { return _isFileView; }
            set
            {
                _isFileView = value;
                RaisePropertyChanged("IsFileView");
            }
        }
        /// <summary>
        /// 克隆内容
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The clone gets only Name and Id, plus a new empty Groups collection. ClassId stays
            // null and IsFileView false; the groups and students are not copied.
            var conditon = new ReleaseCondition()
            {
                Name = this.Name,
                Id = this.Id,
                Groups = new ObservableCollection<ReleaseGroup>(),
            };

            return conditon;
        }
    }
}
