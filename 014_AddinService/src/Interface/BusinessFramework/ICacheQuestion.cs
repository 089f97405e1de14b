/*
 * Stores a question-detail response together with the request that produced it.
 */
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;

namespace AddinService.Interface.BusinessFramework {
    /// <summary>
    ///     缓存随堂测验题目信息
    /// </summary>
    public interface ICacheQuestion {
        void CacheQuestion(GetQuestionDetailReq getQuestionDetailReq, GetQuestionDetailResp getQuestionDetailResp);
    }
}
