/*
 * Holds the addMindMap reply and lets the same object stand in for a server reply while offline.
 * OfflineResp fills mindMapId from locally held ids, and the sync and request-queue lists are
 * built from mindMapId.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using Newtonsoft.Json;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Public.Enum;

namespace RalmeNix.JsonModel.MindMap.addMindMap
{
    [Portal(ProtalName = "addMindMap")]
    public class AddMindMapResp : IOfflineResp, IRespBase, ISyncResp
    {
        public string mindMapId { get; set; }
        public string lastModifyTime { get; set; }
        public ServerResult serverResult { get; set; }
        #region 实现断网情况的接口
        /// <summary>
        /// With several ids, mindMapId ends as the last one. With an empty list it keeps its
        /// previous value, but BeforeSyncIdList still points at the list passed in.
        /// </summary>
        public void OfflineResp(List<string> idList)
        {
            foreach (string item in idList)
            {
                this.mindMapId = item;
            }
            BeforeSyncIdList = idList;
        }
        #endregion
        #region 实现ISyncResp的返回值
        /// <summary>
        /// AfterSyncIdList and ResourceCodeList share this list. Whichever is read first creates a
        /// one-item list from mindMapId, and both then return that same list even if mindMapId
        /// changes later.
        /// </summary>
        private List<string> _afterSyncIdList;
        public List<string> BeforeSyncIdList { get; private set; }
        public List<string> AfterSyncIdList
        {
            get
            {
                if (_afterSyncIdList == null)
                {
                    _afterSyncIdList = new List<string>() { mindMapId };
                }
                return _afterSyncIdList;
            }
        }
        #endregion
        #region 实现请求队列模块需新增的接口
        public List<string> ResourceCodeList
        {
            get
            {
                if (_afterSyncIdList == null)
                {
                    _afterSyncIdList = new List<string>() { mindMapId };
                }
                return _afterSyncIdList;//其实这里传入的是资源主键，但是与资源编码等同
            }
        }
        public string SubContent { get { return EnumUtils.EnumToString(SubContentTypeEnum.MindMap); } }
        #endregion
    }
}
