/*
 * Supplies question-type data: a cached list of dictionary entries whose type id is
 * "QUESTION_TYPE_LEVEL", and a lookup that sends a paragraph id and subject id to a JSON data
 * service and returns its response. Both parts get their services from the business launch factory
 * instance.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.JsonModel.Other.GetDictItemList;
using RalmeNix.JsonModel.Question.QuestionManager.GetTypeLevelLabelInfo;
using System.Collections.Generic;
using System.Linq;

namespace RalmeNix.ClassTest.BizHelper
{
    /// <summary>
    /// 题型数据源的帮助类
    /// </summary>
    internal class QuestionTypeHelper
    {
        /// <summary>
        /// 题型难度数据
        /// </summary>
        private static List<DictInfo> _questionTypelevelList;
        public static List<DictInfo> QuestionTypelevelList
        {
            get
            {
                // The filtered list is stored on first read and reused afterwards, even if it is
                // empty, so later dictionary changes are not seen through this property.
                if (_questionTypelevelList == null)
                {
                    _questionTypelevelList = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where(o => o.dictTypeId == "QUESTION_TYPE_LEVEL").ToList();
                }

                return _questionTypelevelList;
            }
        }

        /// <summary>
        /// 根据知识点id和学科id获取题型的难度信息
        /// </summary>
        /// <param name="paragraphId"></param>
        /// <param name="subjectId"></param>
        /// <returns></returns>
        public static GetTypeLevelLabelInfoResp GetQuestionTypeLevelInfo(string paragraphId, string subjectId)
        {
            var jsonService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTypeLevelLabelInfoReq, GetTypeLevelLabelInfoResp>();
            var colReq = new GetTypeLevelLabelInfoReq
            {
                SubjectSectionInfo = new SubjectSectionInfo
                {
                    paragraphId = paragraphId,
                    subjectId = subjectId
                }
            };
            GetTypeLevelLabelInfoResp colResp;
            // On failure, the server's message is shown only when a response with a server result
            // exists; null is returned either way, so callers must check for null.
            if (!jsonService.GetJsonData(colReq, out colResp))
            {
                if (colResp != null
                    && colResp.serverResult != null)
                {
                    MsgBoxService.ShowMsg(colResp.serverResult.resultMessage);
                }
                return null;
            }
            return colResp;
        }
    }
}
