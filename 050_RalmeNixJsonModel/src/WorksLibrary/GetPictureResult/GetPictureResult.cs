/*
 * Defines the request and response for the getPictureResult portal. The request sends catalog,
 * student and task filters. The bindable response derives two client-only members: setting status
 * sets IsOver, and setting canResubmit sets IsResubmit. Both derived members are JsonIgnore, so
 * they never travel in JSON. groupList holds TaskResultGroupInfo entries, each with its own list
 * of PictureInfo results.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Public;
using System.Windows;

namespace RalmeNix.JsonModel.WorksLibrary.GetPictureResult
{
    [Portal(ProtalName = "getPictureResult", IsFilterJsonLog = true)]
    public class GetPictureResultReq : IReqBase
    {
        public string lastRequestTime { get; set; }

        public string isMultiResult { get; set; }

        public string catalogId { get; set; }

        public List<String> studentIdList { get; set; }

        public string subCourseTaskId { set; get; }
    }

    [Portal(ProtalName = "getPictureResult", IsFilterJsonLog = true)]
    public class GetPictureResultResp : ModelBase, IRespBase
    {
        public string currentTime { get; set; }

        private int _answerCount;
        public int answerCount
        {
            get { return _answerCount; }
            set { _answerCount = value; RaisePropertyChanged("answerCount"); }
        }

        private int _notAnswerCount;
        public int notAnswerCount
        {
            get { return _notAnswerCount; }
            set { _notAnswerCount = value; RaisePropertyChanged("notAnswerCount"); }
        }

        private string _status;
        public string status
        {
            get { return _status; }
            set 
            { _status = value;
                // Derives IsOver from status with an exact, case-sensitive match: "1" gives "1",
                // while "0", "2", null or " 1" give "0". IsOver is raised before status.
                IsOver = "1".Equals(value) ? "1": "0";//未结束
                RaisePropertyChanged("status"); }
        }
        private string _canResubmit;
        public string canResubmit
        {
            get { return _canResubmit; }
            // Writes _isResubmit straight from canResubmit ("1" gives true, anything else false)
            // and raises both names. Setting IsResubmit directly never changes canResubmit.
            set { _canResubmit = value;_isResubmit="1".Equals(value);RaisePropertyChanged("canResubmit");RaisePropertyChanged("IsResubmit"); }
        }
        private bool _isResubmit;
        [JsonIgnore]
        public bool IsResubmit
        {
            get { return _isResubmit; }
            set { _isResubmit=value;RaisePropertyChanged("IsResubmit"); }
        }

        private ObservableCollection<TaskResultGroupInfo> _groupList;
        public ObservableCollection<TaskResultGroupInfo> groupList
        {
            get { return _groupList; }
            set { _groupList = value; RaisePropertyChanged("groupList"); }
        }

        /// <summary>
        /// Defaults to "1", so the response reads as over until status is assigned; only the status
        /// setter can move it to "0".
        /// </summary>
        private string _isOver = "1";// Boolean有网络报错时为null
        [JsonIgnore]
        public string IsOver
        {
            get { return _isOver; }
            set { _isOver = value; RaisePropertyChanged("IsOver"); }
        }
        /// <summary>
        /// 服务端响应
        /// </summary>
        public ServerResult serverResult { get; set; }
    }

    /// <summary>
    /// One group of picture results: groupId, groupName and pictureResultList come from JSON, while
    /// the JsonIgnore members hold view state only.
    /// </summary>
    public class TaskResultGroupInfo:ModelBase
    {
        public string groupId { get; set; }
        public string groupName { get; set; }
        private List<PictureInfo> _pictureResultList;
        public List<PictureInfo> pictureResultList
        {
            // Creates and keeps an empty list on first read, so this getter never returns null,
            // even after null is assigned; that creation raises no notification.
            get { return _pictureResultList ?? (_pictureResultList = new List<PictureInfo>()); }
            set { _pictureResultList = value; RaisePropertyChanged("pictureResultList"); }
        }

        private bool groupCanVisible;
        [JsonIgnore]
        public bool GroupCanVisible
        {
            get{ return groupCanVisible; }
            set{ groupCanVisible= value; RaisePropertyChanged("GroupCanVisible"); }
        }

        /// <summary>
        /// Until it is assigned this is Visibility.Visible, the enum's zero value.
        /// </summary>
        private Visibility groupButtonVisibility;
        [JsonIgnore]
        public Visibility GroupButtonVisibility
        {
            get{ return groupButtonVisibility; }
            set{ groupButtonVisibility= value;RaisePropertyChanged("GroupButtonVisibility");}
        }

        private bool _isSelected;
        [JsonIgnore]
        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; RaisePropertyChanged("IsSelected"); }
        }
    }
}
