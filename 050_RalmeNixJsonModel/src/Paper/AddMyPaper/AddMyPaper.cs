/*
 * Shapes the request and response for adding a paper. AddMyPapeReq carries the book and catalog,
 * an optional game template and game name, the paper itself and a modify status; its Portal
 * attribute gives "paper" as CachePropertyName, which is the name of the paper property.
 * AddMyPaperResp returns the new paper's id and code, a generated game code and id, a Word path
 * and the server result, and builds id lists from paperId. On the offline path, OfflineResp must
 * run before AfterSyncIdList or ResourceCodeList is first read, because each getter fixes a
 * one-item list of paperId on its first read.
 */
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Paper.AddMyPaper
{
    /// <summary>
    /// 添加试卷请求的消息体。
    /// </summary>
    [Portal(ProtalName = "addMyPaper", IsNeedCache = true, SyncType = SyncType.Submit,
        ResoureType = InterfaceResoureType.Paper, OperateType = ResourceOperateType.Add,CachePropertyName="paper", IsContainRichText = true)]
    public class AddMyPapeReq : RalmeNix.JsonModel.Interface.IReqBase
    {
        public string bookId { get; set; }
        public string catalogId { get; set; }

        /// <summary>
        /// 试卷级别游戏的模板ID
        /// 如果不传游戏的gameId，默认为全局游戏或者游戏模板的游戏
        /// </summary>
        public string gameTemplateId { get; set; }
        /// <summary>
        /// 延基于游戏模板的游戏修改的游戏参数
        /// </summary>
        public string gameName { get; set; }
        public PaperModel paper { get; set; }

        public string paperModifyStatus { get; set; }
    }

    /// <summary>
    /// 添加试卷请求的消息体。
    /// </summary>
    [Portal(ProtalName = "addMyPaper")]
    public class AddMyPaperResp : RalmeNix.JsonModel.Interface.IOfflineResp, RalmeNix.JsonModel.Interface.IRespBase, RalmeNix.JsonModel.Interface.ISyncResp
    {
        public string paperId { get; set; }
        public string paperCode { get; set; }

        /// <summary>
        /// 自动生成的游戏编码，不能保存到数据库
        /// </summary>
        public string gameCode { get; set; }
        /// <summary>
        /// 自动生成的游戏ID
        /// </summary>
        public string gameId { get; set; }

        /// <summary>
        /// 试卷的Word文档路径
        /// </summary>
        public string wordPath { get; set; }

        public RalmeNix.JsonModel.Public.ServerResult serverResult { get; set; }

         private List<string> _afterSyncIdList;
        public List<string> BeforeSyncIdList { get; private set; }
        public List<string> AfterSyncIdList
        {
            get
            {
                // The list is built once. If paperId is "P1" at the first read, the list stays
                // ["P1"] even after paperId changes. If it is read before paperId is set, it holds
                // a single null.
                if (_afterSyncIdList == null)
                {
                    _afterSyncIdList = new List<string>() { this.paperId };
                }
                return _afterSyncIdList;
            }
        }
        private List<string> _resourceCodeList;
        public List<string> ResourceCodeList
        {
            get
            {
                if (_resourceCodeList == null)
                {
                    // This is a separate list from AfterSyncIdList, built the same way, so editing
                    // one leaves the other untouched.
                    _resourceCodeList = new List<string>() { this.paperId };
                }
                return _resourceCodeList;
            }
        }
        public void OfflineResp(List<string> idList)
        {
            // The loop reads only the first id: ["A","B"] sets paperId to "A". An empty list
            // leaves paperId unchanged, and a null list throws NullReferenceException.
            foreach (var item in idList)
            {
                paperId = item;
                break;
            }
            // Keeps the caller's list itself, so later changes to that list show through
            // BeforeSyncIdList.
            this.BeforeSyncIdList = idList;
        }
        /// <summary>
        /// Computed on every read from SubContentTypeEnum.TestPaper through EnumUtils; nothing is
        /// stored.
        /// </summary>
        public string SubContent
        {
            get
            {return EnumUtils.EnumToString(SubContentTypeEnum.TestPaper); }
        }
    }
}
