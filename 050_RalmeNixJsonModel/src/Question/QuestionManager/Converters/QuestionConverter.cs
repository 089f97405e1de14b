/*
 * Turns a cached add or modify request for a question into a GetQuestionDetailResp. Both methods
 * first fill an empty resourcesId from clientCode, then convert through QuestionModelConverter and
 * attach the given server result. Only the add path copies the question id and code onto the
 * detail afterwards.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Interface.Converters.Resource;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;

namespace RalmeNix.JsonModel.Question.QuestionManager.Converters
{
    [OperateConverter(ResoureType = InterfaceResoureType.Question)]
    class QuestionConverter : IAddDeleteModifyQueryConverter
    {
        /// <summary>
        /// The as-cast yields null for any cache object that is not a Questionlist, and that null
        /// is what gets passed to the converter. For a Questionlist, resourcesId forwards to
        /// questionId, so the fallback above makes the copied questionid equal clientCode when no
        /// server id exists yet.
        /// </summary>
        public IRespBase AddReqToDetailsResp(IResourceCache resourceCache, ServerResult serverResult)
        {
            if (string.IsNullOrEmpty(resourceCache.resourcesId))
            {
                resourceCache.resourcesId = resourceCache.clientCode;
            }
            var questionlist = resourceCache as GetQuestionAddReq.Questionlist;
            var questionDetailResp = new GetQuestionDetailResp() { question = QuestionModelConverter.AddQuestionConvertQuestionDetail(questionlist), serverResult = serverResult };
            if (questionlist != null)
            {
                questionDetailResp.question.questionid = questionlist.questionId;
                questionDetailResp.question.questioncode = questionlist.questioncode;
            }
           
            return questionDetailResp;
        }

        /// <summary>
        /// The modify request is converted as is, with no id or code copied afterwards. A cache
        /// object of another type reaches the converter as null.
        /// </summary>
        public IRespBase ModifyReqToDetailsResp(IResourceCache resourceCache, ServerResult serverResult)
        {
            if (string.IsNullOrEmpty(resourceCache.resourcesId))
            {
                resourceCache.resourcesId = resourceCache.clientCode;
            }

            var question = resourceCache as ModifyQuestion.ModifyQuestionReq.Question;

            return new GetQuestionDetailResp() { question = QuestionModelConverter.ModifyQuestionConvertQuestionDetail(question), serverResult = serverResult };
        }
    }
}
