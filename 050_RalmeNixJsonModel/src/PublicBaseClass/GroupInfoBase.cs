/*
 * Group identity plus client-side selection flags. groupName and the three flags raise change
 * notifications, while groupId does not. IsSelected, IsChecked and IsEnable are marked JsonIgnore,
 * so they never travel to or from the server and keep their initial values after deserialization.
 */
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;
using System;

namespace RalmeNix.JsonModel.PublicBaseClass
{
    [Serializable]
    public class GroupInfoBase : ModelBase
    {
        public string groupId { get; set; }

        public string _groupName;
        public string groupName
        {
            get { return _groupName; }
            set { _groupName = value; RaisePropertyChanged("groupName"); }
        }

        /// <summary>
        /// Nullable, so null is a third state beside true and false; it starts as false, not null.
        /// </summary>
        private bool? _isSelected = false;
        [JsonIgnore]
        public bool? IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; RaisePropertyChanged("IsSelected"); }
        }

        private bool _isChecked;
        [JsonIgnore]
        public bool IsChecked //投票活动分组学生选择属性
        {
            get { return _isChecked; }
            set { _isChecked = value; RaisePropertyChanged("IsChecked"); }
        }
        bool _isEnable = true;
        /// <summary>
        /// 可用状态，多个分组不可同时推送同一学生
        /// </summary>
        [JsonIgnore]
        public bool IsEnable
        {
            get { return _isEnable; }
            set { _isEnable = value; RaisePropertyChanged("IsEnable"); }
        }
    }
}
