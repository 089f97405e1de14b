/*
 * Groups the student results for one task under a group ID, name and number, and adds view-only
 * state for showing the group. studentList comes from JSON. studentListView and the visibility and
 * selection members are left out of JSON and notify bindings. Nothing in this class copies
 * studentList into studentListView.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;

namespace RalmeNix.JsonModel.MicroCurriculum
{
    /// <summary>
    /// 任务结果分组信息
    /// </summary>
    public class TaskResultGroupInfo : ModelBase
    {
        /// <summary>
        /// 分组ID
        /// </summary>
        public String groupId { set; get; }
        /// <summary>
        /// 分组名称
        /// </summary>
        public String groupName { set; get; }
        /// <summary>
        /// 分组编号
        /// </summary>
        public String groupNo { set; get; }
        /// <summary>
        /// 分组内的学生集合
        /// </summary>
        public List<TaskResultStuInfo> studentList { set; get; }

        /// <summary>
        /// Null until the client assigns a list. Replacing the list notifies, but adding to it does
        /// not.
        /// </summary>
        List<TaskResultStuInfo> _studentListView;
        /// <summary>
        /// 分组内的学生集合
        /// </summary>
        [JsonIgnore]
        public List<TaskResultStuInfo> studentListView
        {
            set
            {
                _studentListView = value;
                RaisePropertyChanged("studentListView");
            }
            get { return _studentListView; }
        }

        /// <summary>
        /// 分组是否可见
        /// </summary>
        bool groupCanVisible;
        /// <summary>
        /// 分组是否可见
        /// </summary>
        [JsonIgnore]
        public bool GroupCanVisible
        {
            set
            {
                groupCanVisible = value;
                RaisePropertyChanged("GroupCanVisible");
            }
            get { return groupCanVisible; }
        }

        /// <summary>
        /// 分组按钮的可见性
        /// </summary>
        Visibility  groupButtonVisibility;
        /// <summary>
        /// 分组按钮的可见性
        /// </summary>
        [JsonIgnore]
        public Visibility GroupButtonVisibility
        {
            // groupButtonVisibility defaults to Visibility.Visible, the zero value of that enum,
            // while GroupCanVisible defaults to false. The two are set independently.
            set
            {
                groupButtonVisibility = value;
                RaisePropertyChanged("GroupButtonVisibility");
            }
            get { return groupButtonVisibility; }
        }


        /// <summary>
        /// 是否被选中
        /// </summary>
        bool _isSelected;

        /// <summary>
        /// 是否被选中
        /// </summary>
        [JsonIgnore]
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            // Starts false and changes only when a caller sets it.
            set
            {
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

    }
}
