/*
 * Defines the request and response for editBatchMicroCourse. The request's Portal marks a cached,
 * listed MicroCourse modify keyed by microCourseList. The response reports edited courses only as
 * ids in microCourseIdList, which OfflineResp can fill from local ids.
 */
namespace RalmeNix.JsonModel.MicroCurriculum.EditBatchMicroCourse
{
    #region 请求

    using global::System.Collections.Generic;
    using MelroRex.LaunchUtils;
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Enum;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;

    [Portal(ProtalName = "editBatchMicroCourse"
        , IsNeedCache = true
        , SyncType = SyncType.Submit
        , ResoureType = InterfaceResoureType.MicroCourse
        , OperateType = ResourceOperateType.Modify
        , IsList = true
        , CachePropertyName = "microCourseList"
        , IsContainRichText = true
        )]
    public class EditBatchMicroCourseReq : IReqBase
    {
        /// <summary>
        ///     	微课列表
        /// </summary>
        public List<MicroCourse> microCourseList { get; set; }
    }

    #endregion

    #region 响应

    [Portal(ProtalName = "editBatchMicroCourse")]
    public class EditBatchMicroCourseResp: IRespBase,IOfflineResp,ISyncResp
    {
        public ServerResult serverResult { get; set; }

        /// <summary>
        ///     	微课id集合列表
        /// </summary>
        public List<string> microCourseIdList { get; set; }

        /// <summary>
        /// Stores idList itself, not a copy, in both microCourseIdList and BeforeSyncIdList.
        /// AfterSyncIdList therefore returns that same instance, and a change to one list shows in
        /// all three.
        /// </summary>
        public void OfflineResp(List<string> idList)
        {
            microCourseIdList = idList;
            BeforeSyncIdList = idList;
        }

        public List<string> BeforeSyncIdList { get; private set; }

        /// <summary>
        /// This is not cached: it always reflects the current microCourseIdList, unlike the lazily
        /// built copy in the add response.
        /// </summary>
        public List<string> AfterSyncIdList { get { return microCourseIdList; } }

        public List<string> ResourceCodeList { get; private set; }

        public string SubContent { get { return EnumUtils.EnumToString(RalmeNix.JsonModel.Public.Enum.SubContentTypeEnum.MicroCourse); } }
    }
    #endregion
}
