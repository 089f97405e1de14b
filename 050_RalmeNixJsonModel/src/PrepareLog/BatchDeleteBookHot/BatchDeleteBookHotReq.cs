/*
 * Request model for batchDeleteBookHot, cached as a resource-cache entry and submitted later as a
 * Delete on BookHotList, with bookHotList as the cached property. Its BookHot elements are the
 * type from the BatchInsertBookHot namespace, so deletes use the same item shape as inserts.
 * prepareLogId is tagged as the resource id. subContentType always returns BookHotList and ignores
 * writes, and unlike in the storage requests it carries no DBResourceReq tag.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.PrepareLog.BatchInsertBookHot;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.PrepareLog.BatchDeleteBookHot
{
    [Portal(ProtalName = "batchDeleteBookHot",
        IsNeedCache = true,
        SyncType = SyncType.Submit,
        CacheType = CacheType.ResourceCache,
        ResoureType = InterfaceResoureType.BookHotList,
        OperateType = ResourceOperateType.Delete,
        CachePropertyName = "bookHotList")]
    public class BatchDeleteBookHotReq : IReqBase
    {
        public List<BookHot> bookHotList { get; set; }

        public string bookId { get; set; }

        public string pageNum { get; set; }

        [DBResourceReq(DbResourceReqType = DBResourceReqType.ResourceID)]
        public string prepareLogId { get; set; }

        public string subContentType
        {
            get
            {
                return EnumUtils.EnumToString(SubContentTypeEnum.BookHotList);
            }
            set
            {
            }
        }
    }
}
