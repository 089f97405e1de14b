/*
 * Response for getDictItemList, returned as one flat array of dictionary entries. Entries are told
 * apart by dictTypeId and linked into a tree by parentDictId, following the existing field notes.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System;

namespace RalmeNix.JsonModel.Other.GetDictItemList
{
    /// <summary>
    /// The cache settings match GetDictItemListReq. CacheType is written as Enum.CacheType because
    /// this file has no using for the Enum namespace.
    /// </summary>
    [Portal(ProtalName = "getDictItemList"
            , IsNeedCache = true
            , CacheType = Enum.CacheType.ServerCache)]
    public class GetDictItemListResp:IRespBase
    {
        /// <summary>
        /// An array here, while the request side uses a List.
        /// </summary>
        public DictInfo[] dictList { get; set; }
        public ServerResult serverResult { get; set; }
       
    }
    /// <summary>
    /// Every field, sortNo and isLeaf included, is a string, so a caller that sorts or tests for
    /// leaves must parse the value first.
    /// </summary>
    public class DictInfo
    {
        /// <summary>
        /// 字典ID
        /// </summary>
        public string dictId { get; set; }

        /// <summary>
        /// 字典值
        /// </summary>
        public string dictValue { get; set; }

        /// <summary>
        /// 字典名称
        /// </summary>
        public string dictName { get; set; }

        /// <summary>
        /// 排序号
        /// </summary>
        public string sortNo { get; set; }

        /// <summary>
        /// 字典类型ID
        /// </summary>
        public string dictTypeId { get; set; }

        /// <summary>
        /// 父字典ID
        /// </summary>
        public string parentDictId { get; set; }

        /// <summary>
        /// 是否是树形结构的叶子节点
        /// </summary>
        public string isLeaf { get; set; }
    }
}
