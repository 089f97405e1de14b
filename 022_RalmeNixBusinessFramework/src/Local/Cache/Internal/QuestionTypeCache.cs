/*
 * Answers a type-level label request for one school section and subject from the full type-level
 * label set held by ServerCache. GetCache loads the complete set. FindTypeLevel then picks the
 * first school section matching the requested paragraphId and the first subject in it matching
 * subjectId, and copies that subject's type levels and labels into a GetTypeLevelLabelInfoResp.
 * That result becomes the caller's TResp through a JSON round trip, so TResp must be
 * JSON-compatible with it.
 */
using AddinService.Model.BusinessFramework;
using RalmeNix.BusinessFramework.Core;
using RalmeNix.BusinessFramework.Interface.Cache;
using RalmeNix.JsonModel.Question.QuestionManager.GetTypeLevelLabelInfo;
using MelroRex.LaunchUtils;
using System.Collections.Generic;
using System.Linq;
using RalmeNix.JsonModel.Question.Public.GetAllTypeLevelLabelInfo;
using RalmeNix.JsonModel.Question.QuestionManager;

namespace RalmeNix.BusinessFramework.Local.Cache.Internal
{
    /// <summary>
    /// 1.加载本地所有内容
    /// </summary>
    class QuestionTypeCache: ICacheProvider
    {
        public bool GetCache<TReq, TResp>(TReq req, out TResp resp, out string returnMsg)
            where TResp : class
        {
            ServerCache sc = new ServerCache();
            GetAllTypeLevelLabelInfoResp GetAllTypeLevelLabelInfoResp;
            // The same request object is passed on, and the out parameter's type makes ServerCache
            // fetch the full set. Any failure from here on returns false with an empty message,
            // overwriting what ServerCache returned.
            sc.GetCache(req, out GetAllTypeLevelLabelInfoResp, out returnMsg);
            if (GetAllTypeLevelLabelInfoResp == null || GetAllTypeLevelLabelInfoResp.schoolSectionList == null || !GetAllTypeLevelLabelInfoResp.schoolSectionList.Any())
            {
                resp = null;
                returnMsg = string.Empty;
                return false;
            }
            // The request must be a GetTypeLevelLabelInfoReq with SubjectSectionInfo set, because
            // both ids used in the search come from it.
            GetTypeLevelLabelInfoReq getTypeLevelLabelInfoReq=req as GetTypeLevelLabelInfoReq;
            if (getTypeLevelLabelInfoReq == null || getTypeLevelLabelInfoReq.SubjectSectionInfo == null)
            {
                resp = null;
                returnMsg = string.Empty;
                return false;
            }
            GetTypeLevelLabelInfoResp getTypeLevelLabelInfoResp = FindTypeLevel(GetAllTypeLevelLabelInfoResp, getTypeLevelLabelInfoReq);
            if (getTypeLevelLabelInfoResp != null)
            {
                // Serializing and deserializing converts the concrete response to TResp. On
                // success, returnMsg keeps the value ServerCache set.
                string jsonStr= JsonConvertUtils.ObjToJson(getTypeLevelLabelInfoResp, false); 
                resp = JsonConvertUtils.JsonToObject<TResp>(jsonStr);
                return true;
            }
            else
            {
                resp = null;
                returnMsg = string.Empty;
                return false;
            }          
        }

        private GetTypeLevelLabelInfoResp FindTypeLevel(RalmeNix.JsonModel.Question.Public.GetAllTypeLevelLabelInfo.GetAllTypeLevelLabelInfoResp allResp, GetTypeLevelLabelInfoReq req)
        {
            GetTypeLevelLabelInfoResp resp = new GetTypeLevelLabelInfoResp();
            // Only the first matching section and subject are used; later duplicates are ignored.
            // A missing match or a null child list returns null, which GetCache reports as a miss.
            var schoolSectionList = allResp.schoolSectionList.Where(o => o.paragraphId == req.SubjectSectionInfo.paragraphId).ToList();
            if (!schoolSectionList.Any() || schoolSectionList[0].subjectInfoList == null)
                return null;
            var subjectInfoList = schoolSectionList[0].subjectInfoList.Where(o => o.subjectId == req.SubjectSectionInfo.subjectId).ToList();
            if (!subjectInfoList.Any() || subjectInfoList[0].typeLevelList == null)
                return null;
            resp.ParagraphId = req.SubjectSectionInfo.paragraphId;
            resp.SubjectId = req.SubjectSectionInfo.subjectId;
            resp.TypeInfoList = new List<TypeLevelInfo>();
            foreach (var typeLevel in subjectInfoList[0].typeLevelList)
            {
                TypeLevelInfo t = new TypeLevelInfo();
                t.TypeLevelId = typeLevel.typeLevelId;
                t.TypeLevelName = typeLevel.typeLevelName;
                t.TypeLevelLabelList = new List<RalmeNix.JsonModel.Question.QuestionManager.GetTypeLevelLabelInfo.TypeLevelLabelInfo>();
                if (typeLevel.typeLevelLabelList != null && typeLevel.typeLevelLabelList.Count > 0)
                {
                    foreach (var label in typeLevel.typeLevelLabelList)
                    {
                        RalmeNix.JsonModel.Question.QuestionManager.GetTypeLevelLabelInfo.TypeLevelLabelInfo l = new RalmeNix.JsonModel.Question.QuestionManager.GetTypeLevelLabelInfo.TypeLevelLabelInfo() { TypeLevelLabelId = label.typeLevelLabelId, TypeLevelLabelName = label.typeLevelLabelName, TypeKey = label.typeKey };
                        t.TypeLevelLabelList.Add(l);
                    }
                    // A type level is added only when it has at least one label; for example,
                    // levels with 2, 0 and 3 labels give a TypeInfoList of two entries. The
                    // response is still returned when the list ends up empty.
                    resp.TypeInfoList.Add(t);
                }
            }           
            return resp;
        }
    }
}
