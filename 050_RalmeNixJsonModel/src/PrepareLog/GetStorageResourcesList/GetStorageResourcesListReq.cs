/*
 * Request for getStorageResourcesList, marked as a cached Query of StorageResourcesList, with a
 * course hour id, a courseware id and paging data.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList
{
    [Portal(ProtalName = "getStorageResourcesList", IsNeedCache = true, OperateType = ResourceOperateType.Query, ResoureType = InterfaceResoureType.StorageResourcesList, CacheType = CacheType.ResourceCache)]
    public class GetStorageResourcesListReq : IReqBase
    {
        /// <summary>
        /// 课次ID
        /// </summary>
        public string courseHourId { get; set; }
        /// <summary>
        /// 课件ID
        /// </summary>
        [DBResourceReq(DbResourceReqType = DBResourceReqType.ResourceID)]
        public string coursewareId { get; set; }
        /// <summary>
        /// 分页数据
        /// </summary>
        public Pagination pagination { get; set; }
        /// <summary>
        /// 子资源类型
        /// </summary>
        [DBResourceReq(DbResourceReqType = DBResourceReqType.SubContentType)]
        public string subContentType
        {
            // Always the StorageResourceList string, and assignments are ignored. Together with
            // coursewareId, which is tagged as the resource id, it forms the pair DBResourceReq
            // marks; the modifyStorageResourcesOrder request tags the same pair the same way.
            get { return EnumUtils.EnumToString(SubContentTypeEnum.StorageResourceList); }
            set { }
        }
    }
}
