/*
 * Defines the request and response for addBatchMicroCourse. The request's Portal marks a cached,
 * listed MicroCourse add whose cache property is microCourseList. The response is filled either
 * from the server or, through OfflineResp, from local ids. Its AfterSyncIdList and
 * ResourceCodeList are both derived from microCourseList on first read.
 */
namespace RalmeNix.JsonModel.MicroCurriculum.AddBatchMicroCourse
{
    #region	请求

    using global::System.Collections.Generic;
    using MelroRex.LaunchUtils;
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Enum;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
  

    [Portal(ProtalName = "addBatchMicroCourse"
        ,IsNeedCache = true
        , SyncType = SyncType.Submit
        , ResoureType = InterfaceResoureType.MicroCourse
        , OperateType = ResourceOperateType.Add
        , IsList = true
        , CachePropertyName = "microCourseList"
        ,IsContainRichText = true
        )]
    public class AddBatchMicroCourseReq : IReqBase
    {
        /// <summary>
        ///     	微课列表
        /// </summary>
        public List<MicroCourse> microCourseList { get; set; }
    }

    #endregion

    #region	响应

    [Portal(ProtalName = "addBatchMicroCourse")]
    public class AddBatchMicroCourseResp:IOfflineResp,IRespBase,ISyncResp
    {
        public ServerResult serverResult { get; set; }

        /// <summary>
        ///     	微课信息列表
        /// </summary>
        public List<MicroCurriculumBase> microCourseList { get; set; }

        /// <summary>
        /// Builds an offline reply in which each id becomes a MicroCurriculumBase with only
        /// microCourseId set. The same idList instance is kept as BeforeSyncIdList. For example,
        /// ids ["a","b"] give two entries, and a first read of AfterSyncIdList then returns
        /// ["a","b"].
        /// </summary>
        public void OfflineResp(List<string> idList)
        {
            microCourseList = new List<MicroCurriculumBase>();
            foreach (var id in idList)
            {
                microCourseList.Add(new MicroCurriculumBase{microCourseId = id});
            }
            BeforeSyncIdList = idList;
        }

        public List<string> BeforeSyncIdList{ get; private set; }

        private List<string> _afterSyncIdList;
        public List<string> AfterSyncIdList
        {
            get
            {
                // The list is built once, on first read. Replacing microCourseList afterwards does
                // not change the cached result, so read this only after the list is final.
                if (_afterSyncIdList==null)
                {
                    _afterSyncIdList = new List<string>();
                    // A null microCourseList leaves an empty list instead of throwing.
                    if (microCourseList != null)
                        foreach (var microCourse in microCourseList)
                        {
                            _afterSyncIdList.Add(microCourse.microCourseId);
                        }
                }
                return _afterSyncIdList;
            }
        }

        private List<string> _resourceCodeList;
        public List<string> ResourceCodeList {
            get
            {
                // This is built the same way as AfterSyncIdList, also from microCourseId. The two
                // hold the same ids in the same order but are separate instances.
                if (_resourceCodeList== null)
                {
                    _resourceCodeList = new List<string>();
                    if (microCourseList != null)
                        foreach (var microCourse in microCourseList)
                        {
                            _resourceCodeList.Add(microCourse.microCourseId);
                        }
                }
                return _resourceCodeList;
            }
        }

        public string SubContent { get { return EnumUtils.EnumToString(RalmeNix.JsonModel.Public.Enum.SubContentTypeEnum.MicroCourse); } }
    }

    
    #endregion
}
