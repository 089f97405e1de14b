/*
 * Converter registered for BookHotList resources that turns a cached BatchInsertBookHotReq into a
 * GetBookHotListResp shaped like a server reply. AddReqToDetailsResp makes sure the entry has a
 * resource id, maps each inserted item through ModifyHotToBookHot and stamps it with that id.
 * Modify requests are rejected with an exception.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Interface.Converters.Resource;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Teach.GetBookHotList;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalmeNix.JsonModel.PrepareLog.Converters
{
    [OperateConverter(ResoureType = InterfaceResoureType.BookHotList)]
    class BookHotListConverters : IAddDeleteModifyQueryConverter
    {
        public IRespBase AddReqToDetailsResp(IResourceCache resourceCache, ServerResult serverResult)
        {
            // When the entry has no resource id yet, clientCode is used instead. The value is
            // written back into the cache entry itself, so the entry keeps it afterwards.
            if (string.IsNullOrEmpty(resourceCache.resourcesId))
            {
                resourceCache.resourcesId = resourceCache.clientCode;
            }

            // The entry must be a BatchInsertBookHotReq: for any other type the as cast yields
            // null and reading bookHotList on it throws.
            BatchInsertBookHot.BatchInsertBookHotReq batchInsert = resourceCache as BatchInsertBookHot.BatchInsertBookHotReq;
            // totalRecord is the number of inserted items, such as 3 for a three-item bookHotList.
            var batchResp = new Teach.GetBookHotList.GetBookHotListResp()
            {
                totalRecord = batchInsert.bookHotList.Count,
                bookId = batchInsert.bookId,
                bookHotList = new List<Teach.GetBookHotList.BookHot>(),
                serverResult = serverResult
            };

            // Every mapped item gets the entry's resource id as prepareLogId, so all returned hot
            // spots point at the same prepare log.
            foreach (var item in batchInsert.bookHotList.Select(ModifyHotToBookHot))
            {
                item.prepareLogId = resourceCache.resourcesId;
                batchResp.bookHotList.Add(item);
            }
            batchResp.serverResult = serverResult;
            return batchResp;
        }

        public IRespBase ModifyReqToDetailsResp(IResourceCache resourceCache, ServerResult serverResult)
        {
            // This resource type does not support modify, so every call throws.
            throw new Exception("BookHotList cannot modify");
        }

        /// <summary>
        /// The string coordinates map to the edges as startWidth to left, startHeight to top,
        /// endWidth to right and endHeight to bottom, so "120" in startWidth gives left 120.
        /// int.Parse throws on null or non-numeric text in any of the four coordinates or in
        /// pageNum. Every mapped item gets status 1.
        /// </summary>
        private BookHot ModifyHotToBookHot(BatchInsertBookHot.BookHot modifyHot)
        {
            return new BookHot()
            {
                title = modifyHot.title,
                courseWareId = modifyHot.contentId,
                resourceType = modifyHot.type,
                left = int.Parse(modifyHot.startWidth),
                top = int.Parse(modifyHot.startHeight),
                right = int.Parse(modifyHot.endWidth),
                bottom = int.Parse(modifyHot.endHeight),
                pageNum = int.Parse(modifyHot.pageNum),
                format = modifyHot.format,
                contentKey = modifyHot.contentKey,
                encryptStates = modifyHot.encryptStates,
                subContentType = modifyHot.subContentType,
                status = 1,
                resourceCode = modifyHot.resourceCode
            };
        }
    }
}
