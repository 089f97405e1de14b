/*
 * Builds a paper-details response locally from a paper held in the resource cache, so a paper just
 * added or modified can be answered as if the server had sent getPaperInfo. Both public
 * conversions delegate to one private method. That method serializes the cache object to JSON and
 * reads it back as a PaperList. When the object is a PaperModel, it also copies section, grade and
 * subject onto the PaperList, then wraps the single item in a GetPaperInfoResp with the given
 * server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Interface.Converters.Resource;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.JsonModel.Public;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Paper.Convert
{
    [OperateConverter(ResoureType = InterfaceResoureType.Paper)]
    internal class PaperConverters : IAddDeleteModifyQueryConverter
    {
        /// <summary>
        /// 从cache构建的AddReq的实体类转换成查询资源列表、详情的响应实体去
        /// </summary>
        public IRespBase AddReqToDetailsResp(IResourceCache resourceCache, ServerResult serverResult)
        {
            return ResourceCacheToDetailsResp(resourceCache, serverResult);
        }

        /// <summary>
        /// 从cache构建的AddReq的实体类转换成查询资源列表、详情的响应实体去
        /// </summary>
        public IRespBase ModifyReqToDetailsResp(IResourceCache resourceCache, ServerResult serverResult)
        {
            return ResourceCacheToDetailsResp(resourceCache, serverResult);
        }


        /// <summary>
        /// 将cache里面保存的PaperModel 转换成IDetailsResp以供本地调用
        /// </summary>
        private IRespBase ResourceCacheToDetailsResp(IResourceCache resourceCache, ServerResult serverResult)
        {
            // With no resourcesId yet, clientCode becomes the ID. This writes into the cache
            // object itself, so the change persists after the call.
            if (String.IsNullOrEmpty(resourceCache.resourcesId))
            {
                resourceCache.resourcesId = resourceCache.clientCode;
            }
            // The JSON round trip copies every property whose name matches between the cache
            // object and PaperList.
            var respContent = JsonConvertUtils.ObjToJson(resourceCache, false);
            GetPaperInfoResp getPaperInfoResp = new GetPaperInfoResp();
            getPaperInfoResp.paperList = new List<PaperList>();
            getPaperInfoResp.serverResult = serverResult;
            var respObj = JsonConvertUtils.JsonToObject<PaperList>(respContent);
            // Any cache object that is not a PaperModel skips the three copies below and keeps
            // only what the JSON round trip filled in.
            var paperModel = resourceCache as PaperModel;
            if (paperModel != null)
            {
                respObj.section = paperModel.sectionId;
                respObj.grade = paperModel.gradeId;
                respObj.subjectId = paperModel.subjectId;
            }
            getPaperInfoResp.paperList.Add(respObj);
            return getPaperInfoResp;
        }
    }
}
