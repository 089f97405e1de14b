/*
 * Maps the getClassStudents reply: class data, the size of the seat grid, the group list and the
 * student list, plus types that views bind to. groupInfo keeps its own observable student list,
 * which is excluded from JSON and created on first read; replacing that list also raises a change
 * for MemberCount. studentInfo turns 1-based seat numbers into 0-based row and column, derives
 * GroupVisible from the team number, and keeps device state in the base class's keyed value store
 * through GetValue and SetValue.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.PublicBaseClass;
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Windows;

namespace RalmeNix.JsonModel.Topic.GetClassStudents
{
    /// <summary>
    /// 获取班级分组返回结果
    /// </summary>
    [Portal(ProtalName = "getClassStudents")]
    public class GetClassStudentsResp : IRespBase
    {
        /// <summary>
        /// 班级Id
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        /// 班级名称
        /// </summary>
        public string className { get; set; }

        /// <summary>
        /// 班级状态
        /// </summary>
        public string classStatus { get; set; }

        /// <summary>
        /// 分组信息集合
        /// </summary>
        public List<groupInfo> groupList { get; set; }

        /// <summary>
        /// 识题目ID
        /// </summary>
        public string historyRecordId { get; set; }

        /// <summary>
        /// 服务结果
        /// </summary>
        public ServerResult serverResult { get; set; }

        /// <summary>
        /// 学生信息列表
        /// </summary>
        public List<studentInfo> studentInfoList { get; set; }

        /// <summary>
        /// 班级座位列数
        /// </summary>
        public int totalColumn { get; set; }

        /// <summary>
        /// 班级座位行数
        /// </summary>
        public int totalRow { get; set; }

        /// <summary>
        /// 班级分组数
        /// </summary>
        public int totalTeam { get; set; }
    }

    /// <summary>
    /// 班级分组
    /// </summary>
    public class groupInfo : GroupInfoBase, IAddItem
    {
        /// <summary>
        /// Backing list for studentInfoList. It is never filled from JSON because the property
        /// carries JsonIgnore, and it stays null until the getter runs.
        /// </summary>
        private ObservableCollection<studentInfo> _studentInfoList;

        /// <summary>
        /// 分组顺序 1~所有组
        /// </summary>
        public string groupNo { get; set; }


        /// <summary>
        /// 学生信息列表
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<studentInfo> studentInfoList
        {
            // The getter creates an empty collection whenever the field is null, so readers never
            // get null, even after a null is assigned.
            get { return _studentInfoList ?? (_studentInfoList = new ObservableCollection<studentInfo>()); }
            set
            {
                // MemberCount has no setter of its own, so its change is raised here. This happens
                // only when the whole collection is replaced; adding or removing items in the same
                // collection does not go through this setter.
                UpdateProper(ref _studentInfoList, value, () => studentInfoList);
                RaisePropertyChanged(() => MemberCount);
            }
        }

        /// <summary>
        /// 是否是添加按钮
        /// </summary>
        [JsonIgnore]
        public bool IsAddButton { get; set; }

        /// <summary>
        /// 队员数量
        /// </summary>
        [JsonIgnore]
        public int MemberCount
        {
            get
            {
                // Reads through the getter, which supplies an empty list, so a group with no
                // students gives 0.
                return studentInfoList != null ? studentInfoList.Count : 0;
            }
        }

        /// <summary>
        /// Raises a change for whichever property is named. Code that edits studentInfoList in
        /// place can pass "MemberCount" here so bound views refresh the count.
        /// </summary>
        public void UpdateProper(string properName)
        {
            RaisePropertyChanged(properName);
        }
    }

    /// <summary>
    /// 学生信息
    /// </summary>
    public class studentInfo : ModelBase
    {
        private bool _isChecked;
        private bool _isEnable;
        private int _orderno;

        /// <summary>
        /// 座位X坐标
        /// </summary>
        public int columnNum { get; set; }

        /// <summary>
        /// Y座位坐标
        /// </summary>
        public int rowNum { get; set; }

        /// <summary>
        /// 学生姓名
        /// </summary>
        public string studentName { get; set; }

        /// <summary>
        /// 分组Id
        /// </summary>
        public string teamId { get; set; }

        /// <summary>
        /// 分组名
        /// </summary>
        public string teamName { get; set; }

        /// <summary>
        /// 分组序号
        /// </summary>
        public int teamNo { get; set; }

        /// <summary>
        /// 学生用户Id
        /// </summary>
        public string userId { get; set; }

        /// <summary>
        /// 学生ID
        /// </summary>
        public string studentId { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>
        public string userName { get; set; }

        /// <summary>
        /// 用户类型
        /// </summary>
        public string userType { get; set; }

        /// <summary>
        /// 头像文件资源ID
        /// </summary>
        public string fileId { get; set; }

        /// <summary>
        /// 头像文件
        /// </summary>
        public string portaitFile { get; set; }

        /// <summary>
        /// 顺序
        /// </summary>
        public int orderno
        {
            get { return _orderno; }
            set
            {
                _orderno = value;
                // Raises a change on every set, even when the value is the same, unlike isChecked
                // and isEnable.
                RaisePropertyChanged(() => orderno);
            }
        }

        /// <summary>
        /// 队名
        /// </summary>
        [JsonIgnore]
        public int TeamNo
        {
            // TeamNo wraps the serialized teamNo with change notification, and setting teamNo
            // directly raises nothing. For example, TeamNo = 3 raises changes for both TeamNo and
            // GroupVisible, and GroupVisible then reads Visible.
            get { return teamNo; }
            set
            {
                teamNo = value;
                RaisePropertyChanged(() => TeamNo);
                RaisePropertyChanged(() => GroupVisible);
            }
        }

        /// <summary>
        /// 序号是否显示
        /// </summary>
        [JsonIgnore]
        public Visibility GroupVisible
        {
            get
            {
                // A team number of 0 or below means no team. For example, teamNo 0 gives Collapsed
                // and teamNo 2 gives Visible.
                if (teamNo <= 0)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// 座位列数
        /// </summary>
        [JsonIgnore]
        public int column
        {
            // Turns the 1-based seat column into a 0-based index. For example, columnNum 1 gives
            // 0, while a missing value of 0 gives -1.
            get { return columnNum - 1; }
        }

        /// <summary>
        /// 座位行数
        /// </summary>
        [JsonIgnore]
        public int row
        {
            // Same 1-based to 0-based shift as column. For example, rowNum 4 gives 3.
            get { return rowNum - 1; }
        }

        /// <summary>
        /// 是否被选中
        /// </summary>
        [JsonIgnore]
        public bool isChecked
        {
            get { return _isChecked; }
            set
            {
                // Raises the change only when the value actually differs; isEnable below follows
                // the same rule.
                if (_isChecked != value)
                {
                    _isChecked = value;
                    RaisePropertyChanged(() => isChecked);
                }
            }
        }

        /// <summary>
        /// 组中是否可以用
        /// </summary>
        [JsonIgnore]
        public bool isEnable
        {
            get { return _isEnable; }
            set
            {
                if (_isEnable != value)
                {
                    _isEnable = value;
                    RaisePropertyChanged(() => isEnable);
                }
            }
        }

        /// <summary>
        /// 学生登陆的设备ID
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// 基站的对接状态，业务已经 1:未对接 2：已对接 
        /// </summary>
        public int StationConnectState
        {
            // Kept in the base class's store under the property name as the key, not in a field of
            // this class.
            get { return GetValue<int>("StationConnectState"); }
            set { SetValue("StationConnectState", value); }
        }

        /// <summary>
        /// 设备电量低
        /// </summary>
        public bool IsElectricityLow
        {
            get { return GetValue<bool>("IsElectricityLow"); }
            set { SetValue("IsElectricityLow", value); }
        }

        /// <summary>
        /// Pad是否在线
        /// </summary>
        [JsonIgnore]
        public bool IsPadOnline
        {
            // Unlike the other two keyed values, IsPadOnline carries JsonIgnore, so it is never
            // written to JSON or read from it.
            get { return GetValue<bool>("IsPadOnline"); }
            set { SetValue("IsPadOnline", value); }
        }
    }
}
