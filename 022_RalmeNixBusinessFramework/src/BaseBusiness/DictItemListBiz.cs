/*
 * Asks the business service for the dictionary items of a fixed list of type codes in one request.
 * It returns the dictionaries the service sends back, or null when the call fails.
 */
using RalmeNix.JsonModel.Other.GetDictItemList;
using RalmeNix.BusinessFramework.Services;

namespace RalmeNix.BusinessFramework.BaseBusiness
{
    internal class DictItemListBiz
    {
        public DictInfo[] GetAllDictionaryInfo()
        {
            //初始化请求字典项请求实体
            var initDictItemListReq = new GetDictItemListReq { dictTypeList = new System.Collections.Generic.List<DictTypeReqInfo>() };
            // Each code becomes one DictTypeReqInfo in the request, in this order. Adding a code
            // to this array is all it takes to request another dictionary type.
            string[] typeCodes = new[]{
                                            "CONTENT_MEDIATYPE",
                                            "CONTENT_TYPE",
                                            "SCHOOL_SECTION",
                                            "QUESTION_DEGREE",
                                            "TERM",
                                            "CONTENT_APPLICABLE_OBJECT_TYPE",
                                            "QUESTION_TYPE_LEVEL",
                                            "LANGUAGE",
                                            "PAPER_TYPE",
                                            "QUESTION_STATES",
                                            "PAPER_STATES",
                                            "SHARE_RANGE",
                                            "STUDY_LEVEL",
                                            "EDITION",
                                            "SOURCEID",
                                            "STUDYWAYID",
                                            "SOURCE",
                                            "EVALUATIONTYP",
                                            "CONTENT_SCENE_TYPE",
                                            "SUBJECT"
                                       };
            //获取字典项类型数组
            for (int i = 0; i < typeCodes.Length; i++)
            {
                DictTypeReqInfo typeInfo = new DictTypeReqInfo { dictTypeId = typeCodes[i] };
                initDictItemListReq.dictTypeList.Add(typeInfo);
            }

            var service = new BusinessService<GetDictItemListReq, GetDictItemListResp>();
            // Null is returned both when GetJsonData reports failure and when it succeeds but
            // gives no response object. A response whose dictList is null is passed back as is, so
            // callers must check for null in either case.
            if (service.GetJsonData(initDictItemListReq, out GetDictItemListResp itemListResp, true) && itemListResp != null)
            {
                return itemListResp.dictList;
            }
            return null;
        }
    }
}
