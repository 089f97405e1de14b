/*
 * Turns a cached topic resource into a getTopicDetailResp after an add or a modify. Both public
 * methods hand off to one private routine. That routine copies clientCode into resourcesId when
 * the id is empty, serializes the cache object to JSON, reads it back as TopicInfo and attaches
 * the given server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Interface.Converters.Resource;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Topic.GetTopicDetail;
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.Topic.Converters
{
     [OperateConverter(ResoureType=InterfaceResoureType.Topic)]
    class TopicConverters: IAddDeleteModifyQueryConverter
    {


        public IRespBase AddReqToDetailsResp(IResourceCache resourceCache, ServerResult serverResult)
        {
            return this.ResourceCacheToDetailsResp(resourceCache, serverResult);
        }
        public IRespBase ModifyReqToDetailsResp(IResourceCache resourceCache, ServerResult serverResult)
        {
            return this.ResourceCacheToDetailsResp(resourceCache, serverResult);
        }

        IRespBase ResourceCacheToDetailsResp(IResourceCache resourceCache, ServerResult serverResult)
        {
            // A cache entry with no resourcesId yet falls back to its clientCode, so the detail
            // reply still carries an id; this writes to the object passed in, which changes the
            // caller's entry as well.
            if (string.IsNullOrEmpty(resourceCache.resourcesId))
            {
                resourceCache.resourcesId = resourceCache.clientCode;
            }
            // Serializing and reading back as TopicInfo copies values by JSON field name, so the
            // step needs no field-by-field mapping between the cache type and TopicInfo.
            string json = JsonConvertUtils.ObjToJson(resourceCache);
            return new getTopicDetailResp()
            {
                topicInfo = JsonConvertUtils.JsonToObject<TopicInfo>(json),
                serverResult = serverResult
            };

        }
    }
}
