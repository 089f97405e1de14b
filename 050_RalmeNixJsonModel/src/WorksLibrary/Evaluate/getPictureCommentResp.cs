/*
 * Response for getPictureComment: a page of comments, the total count and the server result.
 * commentInfo derives from ModelBase, so its two UI properties raise change notifications for WPF
 * bindings. Both are marked JsonIgnore, so they are never read from or written to the payload.
 * After deserialization they start at Collapsed and null, and a caller must fill them in.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Windows;

namespace RalmeNix.JsonModel.WorksLibrary.Evaluate
{
    [Portal(ProtalName = "getPictureComment", IsNeedCache = true, CacheType = CacheType.SearchList)]
    public class getPictureCommentResp : IRespBase
    {
        public List<commentInfo> _commentList;

        /// <summary>
        /// 返回的评论的集合   
        /// </summary>
        public List<commentInfo> commentList
        {
            // If no list was received, the first read creates and stores an empty one.
            get { return _commentList ?? (_commentList = new List<commentInfo>()); }
            set { _commentList = value; }
        }


        /// <summary>
        /// 返回结果总数
        /// </summary>
        public int totalComments { get; set; }

        public ServerResult serverResult { get; set; }
    }

    public class commentInfo : ModelBase
    {
        public string commentId { get; set; }

        public string body { get; set; }

        public string userId { get; set; }

        public string userName { get; set; }

        public string commentTime { get; set; }

        /// <summary>
        /// Starts as Collapsed, so the edit button stays hidden until something sets this property.
        /// </summary>
        private Visibility _editButtonVisibility = Visibility.Collapsed;

        /// <summary>
        /// “编辑”按钮 是否可见
        /// </summary>
        [JsonIgnore]
        public Visibility EditButtonVisibility
        {
            get { return _editButtonVisibility; }
            set
            {
                _editButtonVisibility = value;
                // The notification fires on every set, even when the value has not changed.
                RaisePropertyChanged("EditButtonVisibility");
            }
        }

        private string _creatorDisplayName;

        /// <summary>
        /// 创建者名字（家长添加家长前缀）
        /// </summary>
        [JsonIgnore]
        public string CreatorDisplayName
        {
            get { return _creatorDisplayName; }
            set
            {
                _creatorDisplayName = value;
                RaisePropertyChanged("CreatorDisplayName");
            }
        }
    }
}
