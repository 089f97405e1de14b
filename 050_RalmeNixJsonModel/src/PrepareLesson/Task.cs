/*
 * A pre-lesson task with content, title, type, sharing flag, attached resources, an optional paper
 * and per-class group details, plus selection state for the UI. Most setters raise change
 * notification, while content instead sets the inherited EditFlag once the task is loaded.
 * PrepareLesson.IsEdit calls the IsEdit that Task inherits, so a content edit can mark the whole
 * lesson as edited.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.PublicBaseClass;
using RalmeNix.LaunchMVVM.Model;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.PublicInterface;
using Newtonsoft.Json;
using RalmeNix.JsonModel.Attributes;

namespace RalmeNix.JsonModel.PrepareLesson
{
    /// <summary>
    /// 一级数组 任务 
    /// </summary>
     [Serializable]
    public class Task : TaskBase, IItem
    {
        /// <summary>
        /// Codes for taskType: "1" for question-and-answer and "2" for paper, while the enum values
        /// are 0 and 1.
        /// </summary>
        public enum TaskTypeEnum
        {
            [EnumDescription("1")]
            QuesitonAndAnswerTask = 0,
            [EnumDescription("2")]
            PaperTask = 1
        }

        /// <summary>
        /// A separate type from TaskTypeEnum, differing only in letter case and having just the "1"
        /// member.
        /// </summary>
        public enum TasKTypeEnum
        {
            [EnumDescription("1")]
            QuesitonAndAnswerTask = 0,
        }

        #region
        /// <summary>
        /// 试卷发布ID
        /// </summary>
        public string paperPublishId { get; set; } 
        
        /// <summary>
        /// Starts as "1", the question-and-answer code, until a value is set.
        /// </summary>
        private string _taskType = "1";

        private string _content;
        /// <summary>
        /// 内容
        /// </summary>
        [RichText]
        public string content
        {
            get
            {
                return _content;
            }
            set
            {
                _content = value;
                // Values set before IsLoaded is true do not set EditFlag; this setter raises no
                // property change.
                if (IsLoaded)
                {
                    base.EditFlag = true;
                }
            }
        }

        public string isTalk { get; set; }

        private string _talkCount;
        public string talkCount { get { return _talkCount; } set { _talkCount = value; RaisePropertyChanged("talkCount"); } }


        private string _taskTitle;
        public string taskTitle
        {
            get
            {
                return _taskTitle;
            }
            set
            {
                _taskTitle = value;
                RaisePropertyChanged("taskTitle");
            }
        }

        /// <summary>
        /// 题目类型
        /// </summary>
        public string taskType
        {
            get
            {
                return _taskType;
            }
            set
            {
                _taskType = value;
                RaisePropertyChanged("taskType");
            }
        }

        public Paper paper { get; set; }

        private ObservableCollection<Resource> _resourceList = new ObservableCollection<Resource>();

        /// <summary>
        /// True only for exactly "1"; null or any other string gives false. It raises no change of
        /// its own when isShare changes.
        /// </summary>
        public bool IsShared { get { return isShare == "1"; } }


        private string _isShare;
        public string isShare
        {
            get
            {

                return _isShare;
            }
            set
            {
                _isShare = value;
                RaisePropertyChanged("isShare");
            }
        }

        private List<ClassClassInfo> _classGroupList;


        /// <summary>
        /// 任务中班级小组详情
        /// </summary>
        public List<ClassClassInfo> classGroupList { get { return _classGroupList; } set { _classGroupList = value; RaisePropertyChanged("classGroupList"); } }


        /// <summary>
        /// 预习资源列表
        /// </summary>
        public ObservableCollection<Resource> resourceList
        {
            get
            {
                // If null was assigned, an empty collection is created on the next read, so
                // callers always get a non-null list; this creation raises no notification.
                return _resourceList ?? (_resourceList = new ObservableCollection<Resource>());
            }
            set
            {
                _resourceList = value;
                RaisePropertyChanged("resourceList");
            }
        }

        private int _wordCount;
        /// <summary>
        /// 字数统计
        /// </summary>
        public int WordCount
        {
            get { return _wordCount; }
            set { _wordCount = value; RaisePropertyChanged("WordCount"); }
        }

        /// <summary>
        /// 单选框是否选中
        /// </summary>
        private bool _isSelected = true;
        /// <summary>
        /// 发布选择题目用的属性
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        private bool _isChecked;
        /// <summary>
        /// 界面显示的字段
        /// </summary>
        [JsonIgnore]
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
        #endregion



        #region Model2使用的属性
        /// <summary>
        /// 序号
        /// Model2属性Task.orderNo,预习中是sequence
        /// </summary>
        [JsonIgnore]
        public string orderNo
        {
            // Alias of the inherited sequence; since this property is excluded from JSON, only
            // sequence carries the value.
            get { return sequence; }
            set { sequence = value; }
        }
        #endregion
    }
}
