/*
 * Turns a cached preview resource into a lesson-detail response, and add and modify both take the
 * same path. The class is registered for the Preview resource type through its attribute, and both
 * public methods call ResourceCacheToDetailsResp.
 */
using RalmeNix.JsonModel.Interface.Converters.Resource;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Attributes;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.PrepareLesson.QueryPrepareLessonDetail;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.PrepareLesson.Converters
{
    [OperateConverter(ResoureType = InterfaceResoureType.Preview)]
    class PrepareLessonConverters : IAddDeleteModifyQueryConverter
    {
        public IRespBase AddReqToDetailsResp(IResourceCache resourceCache, ServerResult serverResult)
        {
            return ResourceCacheToDetailsResp(resourceCache, serverResult);
        }

        private IRespBase ResourceCacheToDetailsResp(IResourceCache resourceCache, ServerResult serverResult)
        {
            // If the cache has no resourcesId, clientCode is used in its place. The value is
            // written back into the passed cache object, so the caller sees the change as well.
            if (string.IsNullOrEmpty(resourceCache.resourcesId))
            {
                resourceCache.resourcesId = resourceCache.clientCode;
            }
            // The cache is serialized to JSON and read back as PrepareLessionDetail, so fields
            // carry over by matching JSON names.
            string json = JsonConvertUtils.ObjToJson(resourceCache, false);
            return new queryPrepareLessonDetailResp() { prepareLesson = JsonConvertUtils.JsonToObject<PrepareLessionDetail>(json), serverResult = serverResult };
        }
        public IRespBase ModifyReqToDetailsResp(IResourceCache resourceCache, ServerResult serverResult)
        {
            return ResourceCacheToDetailsResp(resourceCache, serverResult);
        }
    }
}
