/*
 * Defines the request that saves changes to one of the user's papers, and the reply to it. The
 * request carries book, catalog and game context plus the full paper content. Its Portal attribute
 * names paper as the cache property and marks the call as a submit sync. The reply's OfflineResp
 * takes the first ID of the given list as paperId and keeps the whole list as BeforeSyncIdList,
 * while AfterSyncIdList always wraps the current paperId.
 */
using System;
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.Paper.ModifyPaper
{
    [Portal(ProtalName = "modifyMyPaper", IsNeedCache = true, SyncType = SyncType.Submit,ResoureType = InterfaceResoureType.Paper, OperateType = ResourceOperateType.Modify, CachePropertyName = "paper", IsContainRichText = true)]
    public class ModifyMyPaperReq : IReqBase
    {
        /// <summary>
        /// ID-书本id
        /// </summary>
        public string bookId { get; set; }

        /// <summary>
        /// ID-目录编号
        /// </summary>
        public string catalogId { get; set; }

        /// <summary>
        /// ID-已布置游戏为游戏ID，其余时为空
        /// </summary>
        public string gameId { get; set; }

        /// <summary>
        /// ID-游戏模板ID如果现在当前书本中不存在当前游戏模板，服务器需要将其添加进去。
        /// </summary>
        public string gameTemplateId { get; set; }

        /// <summary>
        ///String-游戏名称  (已布置的游戏需要传)
        /// </summary>
        public string gameName { get; set; }

        public string paperModifyStatus { get; set; }
        /// <summary>
        /// 对象-paper内容
        /// </summary>
        public PaperModel paper { get; set; }
    }

    [Portal(ProtalName = "modifyMyPaper")]
    public class ModifyMyPaperResp : IRespBase, ISyncResp, IOfflineResp
    {
        /// <summary>
        /// ID-  paper的ID的唯一编码
        /// </summary>
        public string paperId { get; set; }

        /// <summary>
        ///ID- gameId的唯一编码
        /// </summary>
        public string gameId { get; set; }

        /// <summary>
        /// 字符串- 试卷编码
        /// </summary>
        public string paperCode { get; set; }
        /// <summary>
        /// 字符串- 游戏编码
        /// </summary>
        public string gameCode { get; set; }

        /// <summary>
        /// 字符串- 查看地址
        /// </summary>
        public string wordPath { get; set; }

        public ServerResult serverResult { get; set; }
        /// <summary>
        /// The loop exits after one pass, so only the first ID is copied. An empty list leaves
        /// paperId unchanged but still becomes BeforeSyncIdList, and a null list throws when the
        /// foreach starts.
        /// </summary>
        public void OfflineResp(List<string> idList)
        {
            foreach (var id in idList)
            {
                paperId = id;
                break;
            }
            BeforeSyncIdList = idList;
        }

        /// <summary>
        /// Builds a new one-element list on every read; if paperId is null, the list holds a single
        /// null.
        /// </summary>
        public List<string> AfterSyncIdList
        {
            get { return (new List<string>() { paperId }); }
        }

        public List<string> BeforeSyncIdList { get; private set; }
        public List<string> ResourceCodeList { get; set; }

        /// <summary>
        /// Computed from SubContentTypeEnum.TestPaper on every read; there is no setter.
        /// </summary>
        public string SubContent { get { return EnumUtils.EnumToString(SubContentTypeEnum.TestPaper); } }
    }
}
