/*
 * Summarizes the results of one task in a micro course result list. It holds the answer,
 * non-answer, non-join and non-receive counts, the task content and resources, and the student
 * results per group. Members used only by the chart view are excluded from JSON, so the client
 * must fill them after deserialization.
 */
using System;
using System.Xml.Serialization;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.ObjectModel;
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;

namespace RalmeNix.JsonModel.MicroCurriculum
{
    public class ResultTask : ModelBase
    {
        /// <summary>
        /// 已答人数
        /// </summary>
        public int answerCount { set; get; }
        /// <summary>
        /// 未答人数
        /// </summary>
        public int notAnswerCount { set; get; }
        /// <summary>
        /// 未参与
        /// </summary>
        public int notJoinCount { set; get; }
        /// <summary>
        /// 未接收人数
        /// </summary>
        public int notReceiveCount { set; get; }
        /// <summary>
        /// 试卷对象
        /// </summary>
        public Paper paper { set; get; }

        /// <summary>
        /// Starts as an empty string rather than null. An explicit null from JSON or from a caller
        /// is still stored.
        /// </summary>
        String _content = "";
        /// <summary>
        /// 任务内容
        /// </summary>
        public String content
        {
            get { return _content; }
            set
            {
                _content = value;
                RaisePropertyChanged("content");
            }
        }

        ObservableCollection<Resource> _resourceList;
        /// <summary>
        /// 资源List
        /// </summary>
        public ObservableCollection<Resource> resourceList
        {
            get
            {
                // Creates an empty collection on demand, so callers can iterate or add without a
                // null check. This creation does not notify bindings.
                return _resourceList ?? (_resourceList = new ObservableCollection<Resource>());
            }
            set
            {
                _resourceList = value;
                RaisePropertyChanged("resourceList");
            }
        }
        /// <summary>
        /// 班级任务分组list
        /// </summary>
        public ObservableCollection<TaskResultGroupInfo> taskGroupList { set; get; }
        /// <summary>
        /// 任务的ID
        /// </summary>
        public String taskId { set; get; }
        /// <summary>
        /// 教学任务标题
        /// </summary>
        public String taskTitle { set; get; }

        /// <summary>
        /// 图表中选中的项的ID
        /// </summary>
        public string ChartSelectedItemID { set; get; }

        /// <summary>
        /// 图表中未接收次数alert字段
        /// </summary>
        String _strNotReceive;

        /// <summary>
        /// 图表中未接收次数alert字段
        /// </summary>
        [JsonIgnore]
        public String StrNotReceive
        {
            get { return _strNotReceive; }
            // StrNotReceive is left out of JSON and notifies on change; nothing in this class
            // derives it from notReceiveCount.
            set
            {
                _strNotReceive = value;
                RaisePropertyChanged("StrNotReceive");
            }
        }
        /// <summary>
        /// 任务的顺序
        /// </summary>
        public String sequence { set; get; }
        /// <summary>
        /// 任务的顺序,获取第几个任务
        /// </summary>
        [JsonIgnore]
        public String SequenceString { set; get; }

    }
}
