/*
 * Builds micro-course detail responses from cached add and modify data. Both public methods share
 * one path: fill a missing resourcesId from clientCode, turn the cache into JSON, and read that
 * JSON back as the MicroCourseDetail. The result is a GetMicroCourseResp carrying the given
 * serverResult.
 */
namespace RalmeNix.JsonModel.MicroCurriculum.Converters
{
    #region	请求和响应

    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Enum;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Interface.Converters.Resource;
    using RalmeNix.JsonModel.MicroCurriculum.GetMicroCourse;
    using RalmeNix.JsonModel.Public;

    using Utils = MelroRex.LaunchUtils.JsonConvertUtils;

    [OperateConverter(ResoureType = InterfaceResoureType.MicroCourse)]
    internal class MicroCourseConverters : IAddDeleteModifyQueryConverter
    {
        #region Implementation of IAddDeleteModifyConverter
        /// <summary>
        /// 通过添加操作的结果数据构造一个详情响应协议。
        /// </summary>
        /// <param name="resourceCache">添加操作产生的资源数据缓存</param>
        /// <param name="serverResult">请用默认实现</param>
        /// <returns>一个详情响应协议。</returns>
        public IRespBase AddReqToDetailsResp(IResourceCache resourceCache, ServerResult serverResult)
        {
            return ResourceCacheToDetailsResp(resourceCache, serverResult);
        }
        public IRespBase ModifyReqToDetailsResp(IResourceCache resourceCache, ServerResult serverResult)
        {
            return ResourceCacheToDetailsResp(resourceCache, serverResult);
        }
        private IRespBase ResourceCacheToDetailsResp(IResourceCache resourceCache, ServerResult serverResult)
        {
            // This writes into the caller's cache object. After the call, an item with no server
            // id reports its clientCode as resourcesId, both here and wherever else that cache is
            // read.
            if (string.IsNullOrEmpty(resourceCache.resourcesId))
            {
                resourceCache.resourcesId = resourceCache.clientCode;
            }

            // The JSON round trip is what maps the cache onto MicroCourseDetail; no field is
            // copied by hand.
            var json = Utils.ObjToJson(resourceCache, false);
            return new GetMicroCourseResp
            {
                microCourse = Utils.JsonToObject<MicroCourseDetail>(json),
                serverResult = serverResult
            };
        }
        #endregion
    }
    #endregion
}
