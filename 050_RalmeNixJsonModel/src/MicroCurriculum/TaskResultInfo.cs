/*
 * Holds one student's answer to a task: its author, publish time, answer text, annotation time and
 * attachments. topTime and resultPicList notify when replaced; the other members are plain.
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
    /// <summary>
    /// 任务结果
    /// </summary>
    public class TaskResultInfo : ModelBase
    {
        /// <summary>
        /// Starts as an empty string, not null, until set.
        /// </summary>
        String _topTime = "";
        /// <summary>
        /// 创建人ID
        /// </summary>
        public String createUserId { set; get; }
        /// <summary>
        /// 创建人姓名
        /// </summary>
        public String createUserName { set; get; }
        /// <summary>
        /// 发布时间
        /// </summary>
        public String publishTime { set; get; }
        /// <summary>
        /// 作答批注时间
        /// </summary>
        public String topTime
        {
            set
            {
                _topTime = value;
                RaisePropertyChanged("topTime");
            }
            get { return _topTime; }
        }
        /// <summary>
        /// 作答内容
        /// </summary>
        public String resultContent { set; get; }

        ObservableCollection<ResultPicList> _resultPicList;
        /// <summary>
        /// 作答附件List
        /// </summary>
        public ObservableCollection<ResultPicList> resultPicList
        {
            get
            {
                // Creates an empty collection on first read, so the getter never returns null.
                // This creation does not notify.
                return _resultPicList ?? (_resultPicList = new ObservableCollection<ResultPicList>());
            }
            set
            {
                _resultPicList = value;
                RaisePropertyChanged("resultPicList");
            }
        }
    }
}
