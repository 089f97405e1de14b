/*
 * Turns a resource cache from an add or modify operation into a details response. Both public
 * methods hand off to one private helper. The helper fills a missing resource ID from the client
 * code, serializes the cache to JSON and reads that JSON back as Content. It then wraps the
 * Content with the server result in a GetContentInfoResp.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Interface.Converters.Resource;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.ResourceOperate.getContentInfo;
using MelroRex.LaunchUtils;
using System;

namespace RalmeNix.JsonModel.ResourceOperate.Converter
{
    [OperateConverter(ResoureType = InterfaceResoureType.Resource)]
    class ResourceConverters : IAddDeleteModifyQueryConverter
    {
        public IRespBase AddReqToDetailsResp(IResourceCache resourceCache, ServerResult serverResult)
        {
           return ResourceCacheToDetailsResp(resourceCache,serverResult);
        }

        public IRespBase ModifyReqToDetailsResp(IResourceCache resourceCache, ServerResult serverResult)
        {
            return ResourceCacheToDetailsResp(resourceCache, serverResult); 
        }

        private IRespBase ResourceCacheToDetailsResp(IResourceCache resourceCache, ServerResult serverResult)
        {
            // Runs before serializing so the JSON, and therefore the Content, carries an ID. The
            // change is made on the caller's cache object and stays there after the call.
            if (string.IsNullOrEmpty(resourceCache.resourcesId))
            {
                resourceCache.resourcesId = resourceCache.clientCode;
            }
            string json = JsonConvertUtils.ObjToJson(resourceCache, false);
           
         
            return new GetContentInfoResp { content = JsonConvertUtils.JsonToObject<Content>(json), serverResult = serverResult };
        }
    }
}
