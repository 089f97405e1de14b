/*
 * Response for addMyContent that returns the new content's id, number and catalogs, and implements
 * the offline and sync contracts. OfflineResp stores the ids assigned while offline.
 * AfterSyncIdList and ResourceCodeList snapshot contentId and contentNo the first time they are
 * read.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.ResourceOperate.addMyContent
{
    [Portal(ProtalName = "addMyContent")]
    public class AddAndModifyContentResp : IRespBase, IOfflineResp, ISyncResp
    {
        /// <summary>
        /// 资源ID
        /// </summary>
        public string contentId { get; set; }

        /// <summary>
        /// 资源编号
        /// </summary>
        public string contentNo { get; set; }
        /// <summary>
        /// 章节ID列表
        /// </summary>
        public List<CatalogInfo> catalogList { get; set; }

        public ServerResult serverResult
        {
            get;
            set;
        }
        public void OfflineResp(List<string> idList)
        {
            // Only the last id survives in contentId, while the whole list is kept as
            // BeforeSyncIdList.
            foreach (var item in idList)
            {
                this.contentId = item;
            }
            this.BeforeSyncIdList = idList;
        }
        public List<string> BeforeSyncIdList
        {
            get;
            private set;
        }

        private List<string> _afterSyncIdList;
        public List<string> AfterSyncIdList
        {
            get
            {
                // Built lazily and only once. Read it only after the server's contentId is set, or
                // the cached list keeps the old or null value.
                return this._afterSyncIdList ?? (this._afterSyncIdList = new List<string>() { this.contentId });
            }
        }

        private List<string> _resourceCodeList;
        public List<string> ResourceCodeList 
        {
            // Uses the same once-only snapshot for contentNo. For example, "A1" read first stays
            // in the list even if contentNo later changes.
            get { return this._resourceCodeList ?? (this._resourceCodeList = new List<string>() { this.contentNo}); }
        }

        public string SubContent 
        {
            get { return MelroRex.LaunchUtils.EnumUtils.EnumToString(Public.Enum.SubContentTypeEnum.Resource); }
        }
    }
}
