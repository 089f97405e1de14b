/*
 * Stores a question-detail request together with its response in the local paper cache, using a
 * new PaperCache for each call.
 */
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessFramework.Local.Cache.Internal;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;

namespace RalmeNix.BusinessFramework.Services
{
    internal class CacheQuestionService : ICacheQuestion
    {
        public void CacheQuestion(GetQuestionDetailReq getQuestionDetailReq, GetQuestionDetailResp getQuestionDetailResp)
        {
            var cache = new PaperCache();
            cache.CacheQuestion(getQuestionDetailReq, getQuestionDetailResp);
        }
    }
}
