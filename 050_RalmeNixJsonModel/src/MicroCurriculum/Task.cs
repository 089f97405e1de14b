/*
 * Models one task inside a micro course, with its content, type, order, attached resource
 * collections, paper and target classes. Setting content while IsLoaded is true sets EditFlag, and
 * MicroCourse.IsEdit asks each task for its IsEdit result. Each resource collection is created up
 * front and re-created on read if set to null, so callers never see a null collection. orderNo is
 * a JSON-ignored alias of sequence.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using MelroRex.LaunchUtils;
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using RalmeNix.JsonModel.PublicBaseClass;
using RalmeNix.JsonModel.PublicInterface;

namespace RalmeNix.JsonModel.MicroCurriculum
{
    /// <summary>
    /// Serializable and an IItem; the IItem region holds its collections and its selection state.
    /// </summary>
    [Serializable]
    public class Task : TaskBase, IItem
    {
        #region IItem
        /// <summary>
        /// Initialized eagerly and guarded again in the getter. A null assignment is replaced on
        /// the next read, without a notification.
        /// </summary>
        private ObservableCollection<Resource> _vedioList = new ObservableCollection<Resource>();

        public ObservableCollection<Resource> vedioList
        {
            set
            {
                _vedioList = value;
                RaisePropertyChanged("vedioList");
            }
            get { return _vedioList ?? (_vedioList = new ObservableCollection<Resource>()); }
        }
        /// <summary>
        /// Papers are held here as Resource items, while the separate paper property holds a Paper
        /// object.
        /// </summary>
        private ObservableCollection<Resource> _paperList = new ObservableCollection<Resource>();

        /// <summary>
        /// 微课课时题目提交的试卷
        /// </summary>
        public ObservableCollection<Resource> paperList
        {
            set
            {
                _paperList = value;
                RaisePropertyChanged("paperList");
            }
            get { return _paperList ?? (_paperList = new ObservableCollection<Resource>()); }
        }
        private ObservableCollection<Resource> _commonList = new ObservableCollection<Resource>();

        /// <summary>
        /// 微课课时题目提交的资源
        /// </summary>
        public ObservableCollection<Resource> commonList
        {
            set
            {
                _commonList = value;
                RaisePropertyChanged("commonList");
            }
            get { return _commonList ?? (_commonList = new ObservableCollection<Resource>()); }
        }

        /// <summary>
        /// 教学任务题目试卷ID
        /// </summary>
        public String paperPublishId
        {
            get;
            set;
        }


        private String _content;
        /// <summary>
        /// 任务内容
        /// </summary>
        [RichTextAttribute]
        public String content
        {
            get { return _content; }
            set
            {
                this._content = value;
                // Only values set while IsLoaded is true set EditFlag. The content notification is
                // raised in both cases.
                if (this.IsLoaded)
                {
                    this.EditFlag = true;
                }
                RaisePropertyChanged("content");
            }
        }

        /// <summary>
        /// 是否讨论
        /// </summary>
        public String isTalk { set; get; }

        String _talkCount;
        /// <summary>
        /// 讨论数
        /// </summary>
        public String talkCount
        {
            set
            {
                _talkCount = value;
                RaisePropertyChanged("talkCount");
            }
            get { return _talkCount; }
        }

        String _taskTitle;
        /// <summary>
        /// 任务标题
        /// </summary>
        public String taskTitle
        {
            set
            {
                _taskTitle = value;
                RaisePropertyChanged("taskTitle");
            }
            get { return _taskTitle; }
        }
        /// <summary>
        /// Defaults to "1", which TaskTypeEnum maps to QuesitonAndAnswerTask, so a new task is a
        /// question-and-answer task until changed; "2" marks a paper task.
        /// </summary>
        String _taskType = "1";
        /// <summary>
        /// 任务类型
        /// </summary>
        public String taskType
        {
            set
            {
                _taskType = value;
                RaisePropertyChanged("taskType");
            }
            get { return _taskType; }
        }

        /// <summary>
        /// Defaults to "0". Because it is a string, text comparison puts "10" before "2".
        /// </summary>
        String _sequence = "0";
        /// <summary>
        /// 任务的顺序
        /// </summary>
        public string sequence
        {
            set
            {
                _sequence = value;
                RaisePropertyChanged("sequence");
            }
            get { return _sequence; }
        }

        /// <summary>
        /// 试卷对象
        /// </summary>
        public Paper paper { set; get; }

        /// <summary>
        /// Unlike the resource lists, there is no lazy creation: classGroupList stays null until
        /// assigned. Replacing the list notifies, but adding to it does not.
        /// </summary>
        List<ClassClassInfo> _classGroupList;
        /// <summary>
        /// 班级列表和其下的分组信息(添加时生成的对象)
        /// </summary>
        public List<ClassClassInfo> classGroupList
        {
            set
            {
                _classGroupList = value;
                RaisePropertyChanged("classGroupList");
            }
            get { return _classGroupList; }
        }


        ObservableCollection<Resource> _resourceList = new ObservableCollection<Resource>();

        /// <summary>
        /// 资源List
        /// </summary>
        public ObservableCollection<Resource> resourceList
        {
            get
            {
                return _resourceList ?? (_resourceList = new ObservableCollection<Resource>());
            }
            set
            {
                _resourceList = value;
                RaisePropertyChanged("resourceList");
            }
        }
        /// <summary>
        /// The word count is stored, not computed; nothing in this class updates it when content
        /// changes.
        /// </summary>
        int _wordCount;

        public int WordCount
        {
            get { return _wordCount; }
            set
            {
                _wordCount = value;
                RaisePropertyChanged("WordCount");
            }
        }

        /// <summary>
        /// Defaults to true, so a new task starts selected.
        /// </summary>
        bool _isSelected = true;
        /// <summary>
        /// 是否被选中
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

        #endregion

        /// <summary>
        /// 是否选中
        /// </summary>
        bool _isChecked;
        /// <summary>
        /// 是否选中
        /// </summary>
        [JsonIgnore]
        public Boolean IsChecked
        {
            // IsChecked is independent of IsSelected, starts false and is left out of JSON.
            set
            {
                _isChecked = value;
                RaisePropertyChanged("IsChecked");
            }
            get { return _isChecked; }
        }

        /// <summary>
        /// 序号,与任务的顺序一致
        /// </summary>
        [JsonIgnore]
        public String orderNo
        {
            // Reads and writes sequence, so a change through orderNo raises the sequence
            // notification rather than one for orderNo. JsonIgnore keeps the value from being
            // written twice.
            get { return sequence; }
            set { sequence = value; }
        }


        /// <summary>
        /// 任务类型
        /// </summary>
        public enum TaskTypeEnum
        {
            /// <summary>
            /// 问答题
            /// </summary>
            [EnumDescription("1")]
            QuesitonAndAnswerTask,
            /// <summary>
            /// 试卷
            /// </summary>
            [EnumDescription("2")]
            PaperTask
        }
        /// <summary>
        /// 互动任务的类型
        /// </summary>
        public enum TasKTypeEnum
        {
            /// <summary>
            /// 问答 
            /// </summary>
            [EnumDescription("1")]
            QuesitonAndAnswerTask
        }
    }
}
