/*
 * Maps the getTeachClassList reply into bindable class entries. TeachClassInfo adds UI state,
 * excluded from JSON, to the serialized class fields: the selection, a catalog list and the chosen
 * catalog. It also derives IsGroup from the string isGroup flag. Each class carries Record items
 * in recordList, which likewise pair serialized fields with selection, add-button and
 * delete-visibility state. Counts arrive as strings, and groupNum and totalTeam read "0" when the
 * value is null.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.PublicBaseClass;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;

namespace RalmeNix.JsonModel.Topic.GetTeachClassList
{
    /// <summary>
    /// 发布时获取班级接口获取班级返回对象
    /// </summary>
    [Portal(ProtalName = "getTeachClassList")]
    public class GetTeachClassListRsp : IRespBase
    {
        /// <summary>
        /// 班级集合
        /// </summary>
        public List<TeachClassInfo> classList { get; set; }

        /// <summary>
        /// 服务结果
        /// </summary>
        public ServerResult serverResult { get; set; }

    }
    /// <summary>
    /// 班级信息
    /// </summary>
    public class TeachClassInfo : ClassInfoBase
    {
        /// <summary>
        /// Backing fields for the notifying properties below. _isGroup is overwritten from isGroup
        /// every time IsGroup is read.
        /// </summary>
        private ObservableCollection<ClassGalleryLevelInfo> _catalogList;
        private string _groupNum;
        private bool _isGroup;
        private bool _isSelected;
        private bool _isVisiable;
        private ClassGalleryLevelInfo _selectCatalog;
        private string _studentNum;
        /// <summary>
        /// 学段Id
        /// </summary>
        public string subjectId { get; set; }

        /// <summary>
        /// 学段名
        /// </summary>
        public string subjectName { get; set; }

        /// <summary>
        /// 年级Id
        /// </summary>
        public string gradeId { get; set; }

        /// <summary>
        /// 年级名
        /// </summary>
        public string gradeName { get; set; }

        /// <summary>
        /// 学期Id
        /// </summary>
        public string sectionId { get; set; }

        /// <summary>
        /// 学期名称
        /// </summary>
        public string sectionName { get; set; }

        /// <summary>
        /// 班级组织Id
        /// </summary>
        public string orgId { get; set; }

        /// <summary>
        /// 班级组织名
        /// </summary>
        public string orgName { get; set; }

        /// <summary>
        /// 学校名
        /// </summary>
        public string schoolName { get; set; }

        /// <summary>
        /// 学校ID
        /// </summary>
        public string schoolId { get; set; }

        /// <summary>
        /// 是否分组 0 /1
        /// </summary>
        public string isGroup { get; set; }

        /// <summary>
        /// 学生数
        /// </summary>
        public string studentNum
        {
            get { return _studentNum; }
            set
            {
                _studentNum = value;
                RaisePropertyChanged(() => studentNum);
            }
        }

        /// <summary>
        /// 是否是班主任 1/0
        /// </summary>
        public string isCharge { get; set; }

        /// <summary>
        /// 分组数
        /// </summary>
        public string groupNum
        {
            // A null group count reads as "0". An empty string is returned as it is.
            get { return _groupNum ?? "0"; }
            set
            {
                _groupNum = value;
                RaisePropertyChanged(() => groupNum);
            }
        }

        /// <summary>
        /// UI-only state, excluded from JSON; SelectCatalog and CatalogList below are excluded the
        /// same way.
        /// </summary>
        [JsonIgnore]
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }


        [JsonIgnore]
        public ClassGalleryLevelInfo SelectCatalog
        {
            get { return _selectCatalog; }
            set
            {
                _selectCatalog = value;
                RaisePropertyChanged(() => SelectCatalog);
            }
        }

        [JsonIgnore]
        public ObservableCollection<ClassGalleryLevelInfo> CatalogList
        {
            // Created empty on first read, and again after a null is assigned, so the getter never
            // returns null.
            get { return _catalogList ?? (_catalogList = new ObservableCollection<ClassGalleryLevelInfo>()); }
            set
            {
                _catalogList = value;
                RaisePropertyChanged(() => CatalogList);
            }
        }

        public bool IsGroup
        {
            get
            {
                // IsGroup always follows the string isGroup: only "1" gives true, and "0", null or
                // "true" give false. Assigning IsGroup raises a change, but the next read works
                // the value out from isGroup again.
                _isGroup = isGroup == "1";
                return _isGroup;
            }
            set
            {
                _isGroup = value;
                RaisePropertyChanged(() => IsGroup);
            }
        }

        /// <summary>
        /// Neither IsVisiable nor IsGroup carries JsonIgnore, so Newtonsoft includes both when this
        /// object is serialized.
        /// </summary>
        public bool IsVisiable
        {
            get { return _isVisiable; }
            set
            {
                _isVisiable = value;
                RaisePropertyChanged(() => IsVisiable);
            }
        }

        /// <summary>
        /// 未分组同学数
        /// </summary>
        public string noGroupStudentNum { get; set; }

        /// <summary>
        /// 记录的列表
        /// </summary>
        public ObservableCollection<Record> recordList { get; set; }
    }

    /// <summary>
    /// 记录的列表
    /// </summary>
    public class Record : ModelBase, IAddItem
    {
        private string _recordName;
        private string _totalTeam;
        private bool _isSelected;
        private string _status;
        private Visibility _deleteVisible;

        /// <summary>
        /// 记录的名称
        /// </summary>
        public string recordName
        {
            get { return _recordName; }
            set
            {
                _recordName = value;
                RaisePropertyChanged(() => recordName);
            }
        }

        /// <summary>
        /// 记录ID
        /// </summary>
        public string historyRecordId { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public string status
        {
            get { return _status; }
            set
            {
                _status =value;
                RaisePropertyChanged(() => status);
            }
        }

        /// <summary>
        /// 学生数
        /// </summary>
        public string totalStudent { get; set; }

        /// <summary>
        /// 分组数
        /// </summary>
        public string totalTeam
        {
            // A null team count reads as "0". Unlike the other Record properties here, setting
            // totalTeam raises no change.
            get { return _totalTeam ?? "0"; }
            set { _totalTeam = value; }
        }

        [JsonIgnore]
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        /// <summary>
        /// ClassName and ClassId are set by client code and are never written to JSON or read from
        /// it.
        /// </summary>
        [JsonIgnore] public string ClassName { get; set; }

        [JsonIgnore] public string ClassId { get; set; }

        [JsonIgnore]
        public bool IsAddButton { get; set; }

        /// <summary>
        /// Before anything is assigned, DeleteVisible is Visibility.Visible, because that is the
        /// enum's default value of 0.
        /// </summary>
        [JsonIgnore]
        public Visibility DeleteVisible
        {
            get { return _deleteVisible; }
            set
            {
                _deleteVisible = value;
                RaisePropertyChanged(() => DeleteVisible);
            }
        }

    }
}
