/*
 * Models the modifyTopic response and also implements the offline and sync contracts. OfflineResp
 * records local ids, BeforeSyncIdList keeps them, and AfterSyncIdList wraps TopicId lazily. Call
 * OfflineResp before anything first reads AfterSyncIdList, because that list is built once and
 * cached.
 */
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Topic.ModifyTopic
{
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Enum;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.JsonModel.Public.Enum;
    using RalmeNix.LaunchMVVM;
    using RalmeNix.LaunchMVVM.ViewModel;
    using MelroRex.LaunchUtils;

    /// <summary>
    /// 修改课题响应
    /// </summary>
    [Portal(ProtalName = "modifyTopic")]
    public class modifyTopicResp : IRespBase, IOfflineResp, Interface.ISyncResp
    {
        public ServerResult serverResult { set; get; }

        public string TopicId { set; get; }

        /// <summary>
        /// With several ids, TopicId ends as the last one: ["a","b"] gives "b". An empty list
        /// leaves TopicId unchanged, and a null list throws at the foreach. The same list
        /// reference, not a copy, becomes BeforeSyncIdList.
        /// </summary>
        public void OfflineResp(List<string> idList)
        {
            foreach (string id in idList)
            {
                this.TopicId = id;
            }
            this.BeforeSyncIdList = idList;
        }

        public List<string> BeforeSyncIdList { get; private set; }

        private List<string> _afterSyncIdList;
        public List<string> AfterSyncIdList
        {
            get
            {
                // Built on the first read from whatever TopicId holds then, and cached afterwards.
                // If it is read before OfflineResp, it keeps the older id, which can be a single
                // null entry.
                return this._afterSyncIdList ?? (this._afterSyncIdList = new List<string>() { this.TopicId });
            }
        }

        public List<string> ResourceCodeList { get; set; }

        /// <summary>
        /// 资源子类型
        /// </summary>
        public string SubContent
        {
            get
            {
                // Always reports the TopicGroup subtype string, the same default
                // TopicInfo.subContentType falls back to.
                return EnumUtils.EnumToString(SubContentTypeEnum.TopicGroup);
            }
        }
    }
}
