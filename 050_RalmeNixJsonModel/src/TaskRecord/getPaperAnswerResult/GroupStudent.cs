/*
 * Holds one student's answer-sheet row for a view: the id, name, status, per-question results and
 * per-level results, plus UI state for selection, the current student and visibility. Nine of the
 * fourteen properties raise RaisePropertyChanged with their own name as a string literal, so
 * renaming a property means changing that string too. The Visibility properties carry JsonIgnore
 * and stay out of JSON, while the bool flags do not. Clone builds a copy whose lists are new and
 * whose LevelResultInfo entries are cloned, so the copy can change without touching the original.
 */
using RalmeNix.LaunchMVVM.Model;
using MelroRex.LaunchUtils;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Windows;

namespace RalmeNix.JsonModel.TaskRecord.getPaperAnswerResult
{
    /// <summary>
    /// 组学生表
    /// </summary>
    public class GroupStudent : ModelBase, global::System.ICloneable
    {
        /// <summary>
        /// 学生ID
        /// </summary>
        public string studentId { get; set; }

        /// <summary>
        /// 学生姓名
        /// </summary>
        public string studentName { get; set; }

        /// <summary>
        /// Clone copies backing fields like this one directly, so no change notifications fire on
        /// the new object.
        /// </summary>
        private string _status;
        /// <summary>
        /// 状态
        /// </summary>
        public string status
        {
            get { return _status; }
            // Raises on every assignment, even when the value is unchanged, unlike totalScore
            // below.
            set { _status = value; RaisePropertyChanged("status"); }
        }

        /// <summary>
        /// 总题目数下的作答结果
        /// </summary>
        public List<string> resultList { get; set; }

        private List<LevelResultInfo> _paperLevelList;
        /// <summary>
        /// 学生作答答题卡的关卡列表
        /// </summary>
        public List<LevelResultInfo> paperLevelList
        {
            get { return _paperLevelList; }
            set
            {
                // != on a List compares references. A different list with the same items still
                // notifies; adding or removing items in the current list never does.
                if (value != _paperLevelList)
                {
                    _paperLevelList = value;
                    RaisePropertyChanged("paperLevelList");
                }
            }
        }

        private string _totalScore;
        /// <summary>
        /// 学生总分
        /// </summary>
        public string totalScore
        {
            get { return _totalScore; }
            set
            {
                // For strings != compares text, so setting "85" when the score is already "85"
                // raises nothing.
                if (value != _totalScore)
                {
                    _totalScore = value;
                    RaisePropertyChanged("totalScore");
                }
            }
        }

        /// <summary>
        /// JsonIgnore keeps this out of JSON, so after deserialization it keeps its Collapsed
        /// default.
        /// </summary>
        private Visibility _selectStudentVisibility = Visibility.Collapsed;
        /// <summary>
        /// 学生选择复选框的显示与否
        /// </summary>
        [JsonIgnore]
        public Visibility SelectStudentVisibility
        {
            get
            {
                return _selectStudentVisibility;
            }
            set
            {
                _selectStudentVisibility = value;
                RaisePropertyChanged("SelectStudentVisibility");
            }
        }

        /// <summary>
        /// Unlike the Visibility properties, IsChecked has no JsonIgnore, so it is serialized and
        /// JSON can set it.
        /// </summary>
        private bool _isChecked = false;
        /// <summary>
        /// 学生选择复选框的布尔值
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                _isChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// 分组名称
        /// </summary>
        public string groupName { get; set; }

        /// <summary>
        /// Defaults to true, so a new or deserialized student is selectable until something sets
        /// this to false.
        /// </summary>
        private bool _isSelectStudentEnabled = true;
        /// <summary>
        /// 学生是否可以选中
        /// </summary>
        public bool IsSelectStudentEnabled
        {
            get
            {
                return _isSelectStudentEnabled;
            }
            set
            {
                _isSelectStudentEnabled = value;
                RaisePropertyChanged("IsSelectStudentEnabled");
            }
        }

        private Visibility _isVisibility = Visibility.Collapsed;
        /// <summary>
        /// 关卡名称显示与否
        /// </summary>
        [JsonIgnore]
        public Visibility IsVisibility
        {
            get
            {
                return _isVisibility;
            }
            set 
            { 
                _isVisibility = value;
                RaisePropertyChanged("IsVisibility");
            }
        }

        /// <summary>
        /// Serialized like IsChecked. The setter notifies on every assignment.
        /// </summary>
        private bool _isCurrent = false;
        /// <summary>
        /// 是否为当前学生
        /// </summary>
        public bool IsCurrent
        {
            get
            {
                return _isCurrent;
            }
            set
            {
                _isCurrent = value;
                RaisePropertyChanged("IsCurrent");
            }
        }

        /// <summary>
        /// 序号
        /// </summary>
        public int StudentIndex { get; set; }

        private Visibility _studentScoreVisibility = Visibility.Collapsed;
        /// <summary>
        /// 报告显示隐藏
        /// </summary>
        [JsonIgnore]
        public Visibility StudentScoreVisibility
        {
            get { return _studentScoreVisibility; }
            set
            {
                // Visibility is an enum, so != compares values, and only a real change notifies.
                if (value != _studentScoreVisibility)
                {
                    _studentScoreVisibility = value;
                    RaisePropertyChanged("StudentScoreVisibility");
                }
            }
        }

        /// <summary>
        /// 深拷贝
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The initializer writes backing fields, not properties, so building the copy raises
            // no PropertyChanged. The two lists are left out here and filled below.
            GroupStudent groupStudentInfo = new GroupStudent
            {
                studentId = this.studentId,
                studentName = this.studentName,

                _status = this._status,
                _totalScore = this._totalScore,

                _selectStudentVisibility = this._selectStudentVisibility,
                _isChecked = this._isChecked,
                groupName = this.groupName,
                _isSelectStudentEnabled = this._isSelectStudentEnabled,
                _isVisibility = this._isVisibility,
                _isCurrent = this._isCurrent,
                StudentIndex = this.StudentIndex,
                _studentScoreVisibility = this._studentScoreVisibility
            };


            // Gives the copy its own list; the strings can be shared because they are immutable.
            // When this check fails, the copy's resultList keeps its default null.
            if (CollectionUtils.IsNotEmpty(this.resultList))
            {
                groupStudentInfo.resultList = new List<string>();
                foreach (var result in this.resultList)
                {
                    groupStudentInfo.resultList.Add(result);
                }
            }
            // Unlike the fields above, this list goes through the paperLevelList setter, which
            // raises a notification on the copy.
            if (CollectionUtils.IsNotEmpty(this.paperLevelList))
            {
                groupStudentInfo.paperLevelList = new List<LevelResultInfo>();
                foreach (var levelResultInfo in this.paperLevelList)
                {
                    // Each level is deep-copied through its own Clone; the as cast is needed
                    // because Clone returns object.
                    groupStudentInfo.paperLevelList.Add(levelResultInfo.Clone() as LevelResultInfo);
                }
            }
            return groupStudentInfo;
        }
    }
}
