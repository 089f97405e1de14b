/*
 * Response for updateMyContent that also serves offline and sync use. OfflineResp records locally
 * issued ids, and AfterSyncIdList and ResourceCodeList build one-element lists on first read.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.ResourceOperate.UpdateMyContent
{
    [Portal(ProtalName = "updateMyContent")]
    public class UpdateMyContentResp : IRespBase,IOfflineResp,ISyncResp
    {
        /// <summary>
        /// 资源ID
        /// </summary>
        public string contentId { get; set; }

        public ServerResult serverResult
        {
            get;
            set;
        }
        public void OfflineResp(List<string> idList)
        {
            // Each id overwrites contentId, so only the last one in idList is kept. An empty list
            // leaves contentId unchanged, and a null list throws at the foreach.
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
                // Built from contentId at the first read and then cached, so later changes to
                // contentId are not reflected.
                return this._afterSyncIdList ?? (this._afterSyncIdList = new List<string>() { this.contentId });
            }
        }

        private List<string> _resourceCodeList;
        public List<string> ResourceCodeList
        {
            // Always holds one null element, since this response has no content number to put
            // there.
            get { return this._resourceCodeList ?? (this._resourceCodeList = new List<string>() { null }); }
        }

        public string SubContent
        {
            get { return MelroRex.LaunchUtils.EnumUtils.EnumToString(Public.Enum.SubContentTypeEnum.Resource); }
        }
    }
}
