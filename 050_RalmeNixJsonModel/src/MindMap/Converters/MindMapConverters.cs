/*
 * Builds mind map detail responses from cached add or modify requests; the OperateConverter
 * attribute registers it for the MindMap resource type. Both paths copy the cache object into a
 * GetMindMapDetailResp by serializing it to JSON and reading it back, so only properties with
 * matching JSON names carry over. The add path also copies the request's file path.
 */
using System;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Interface.Converters.Resource;
using RalmeNix.JsonModel.MindMap.getMindMapDetail;
using RalmeNix.JsonModel.MindMap.addMindMap;
using MindMap = RalmeNix.JsonModel.MindMap;
using Newtonsoft.Json;

namespace RalmeNix.JsonModel.MindMap.Converters
{
    [OperateConverter(ResoureType = InterfaceResoureType.MindMap)]
    class MindMapConverters : IAddDeleteModifyQueryConverter
    {
        public IRespBase AddReqToDetailsResp(IResourceCache resourceCache, ServerResult serverResult)
        {
            GetMindMapDetailResp getMindMapDetailResp = ResourceCacheToDetailsResp(resourceCache, serverResult) as GetMindMapDetailResp;

            AddMindMapReq addMindMapReq = resourceCache as AddMindMapReq;
            // The source file path is set only when the cache is an AddMindMapReq and the
            // conversion produced a response.
            if (getMindMapDetailResp != null && addMindMapReq != null)
            {
                getMindMapDetailResp.sourceFilePath = addMindMapReq.filePath;
            }

            return getMindMapDetailResp;
        }

        public IRespBase ModifyReqToDetailsResp(IResourceCache resourceCache, ServerResult serverResult)
        {
            return ResourceCacheToDetailsResp(resourceCache, serverResult) as GetMindMapDetailResp;
        }


        private IRespBase ResourceCacheToDetailsResp(IResourceCache resourceCache, ServerResult serverResult)
        {
            // An empty resourcesId is filled from clientCode on the cache object itself before the
            // copy. The caller's object keeps that ID, and the response carries it.
            if (String.IsNullOrEmpty(resourceCache.resourcesId))
            {
                resourceCache.resourcesId = resourceCache.clientCode;
            }

            GetMindMapDetailResp getMindMapDetailResp = JsonConvertUtils.JsonToObject<GetMindMapDetailResp>(JsonConvertUtils.ObjToJson(resourceCache, false));
            getMindMapDetailResp.serverResult = serverResult;
            return getMindMapDetailResp;
        }
    }
}
