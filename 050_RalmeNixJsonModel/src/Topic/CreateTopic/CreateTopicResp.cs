/*
 * Carries the createTopic reply and lets the offline and sync code put locally issued ids in
 * place. OfflineResp stores the ids it is given and sets topicId from them. AfterSyncIdList and
 * ResourceCodeList share one cached list, which holds topicId and is built the first time either
 * property is read. Because that list is built only once, a read made before topicId is set keeps
 * the value topicId had at that moment.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.Topic.CreateTopic
{
    /// <summary>
    ///创建话题返回结果
    /// </summary>
    [Portal(ProtalName = "createTopic")]
    public class createTopicResp : IRespBase, IOfflineResp, ISyncResp
    {
        /// <summary>
        /// Shared cache for AfterSyncIdList and ResourceCodeList. Whichever property is read first
        /// creates the list, so both properties return the same instance.
        /// </summary>
        private List<string> _resourceCodeList;

        /// <summary>
        ///  识题目的ID
        /// </summary>
        public string topicId { get; set; }

        /// <summary>
        /// 话题任务
        /// </summary>
        public List<TopicTask> topicTaskList { get; set; }

        /// <summary>
        /// 请求结果
        /// </summary>
        public ServerResult serverResult { get; set; }

        public void OfflineResp(List<string> idList)
        {
            // Leaves topicId equal to the last id in the list. An empty list leaves topicId
            // unchanged, and a null list throws as soon as the loop starts.
            foreach (var id in idList)
            {
                topicId = id;
            }
            BeforeSyncIdList = idList;
        }

        public List<string> BeforeSyncIdList { get; private set; }
        public List<string> AfterSyncIdList
        {
            get { return _resourceCodeList ?? (_resourceCodeList = new List<string> {topicId }); }
        }

        public List<string> ResourceCodeList
        {
            get
            {
                return _resourceCodeList ?? (_resourceCodeList = new List<string>
                {
                    topicId
                });
            }
        }

        public string SubContent { get { return EnumUtils.EnumToString(SubContentTypeEnum.TopicGroup); } }
    }

    /// <summary>
    /// 话题任务
    /// </summary>
    public class TopicTask
    {
        /// <summary>
        /// 话题任务ID
        /// </summary>
        public string taskId { get; set; }

        /// <summary>
        /// 排序序列号
        /// </summary>
        public string sequence { get; set; }
    }
}
