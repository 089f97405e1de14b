/*
 * Request for getDictItemList. It sends a list of dictionary type IDs, and its attribute marks it
 * for caching of the ServerCache type.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Other.GetDictItemList
{
    [Portal(ProtalName = "getDictItemList"
            , IsNeedCache = true
            , CacheType = CacheType.ServerCache
        )]
    public class GetDictItemListReq:IReqBase
    {
        /// <summary>
        /// 字典类型列表
        /// </summary>
        public List<DictTypeReqInfo> dictTypeList { get; set; }
    }

    /// <summary>
    /// Each requested type is wrapped in its own object, so every list entry serializes as an
    /// object with a dictTypeId field.
    /// </summary>
    public class DictTypeReqInfo
    {
        /// <summary>
        /// 字典类型ID
        /// </summary>
        public string dictTypeId { get; set; }
    }
}
