/*
 * Gives callers of the registered factory the question service; each GetQuestionService call
 * returns a new QuestionAddinService instance.
 */
using AddinService.Interface.Question;
using RalmeNix.Core.Interface.Addin;

using RalmeNix.Question.Service;
namespace RalmeNix.Question
{
    class QuestionServiceFactory : IQuestionServiceFactory, IServiceFactoryBase
    {
        #region IQuestionServiceFactory 成员

        public AddinService.Interface.Question.Service.IQuestionService GetQuestionService()
        {
            return new QuestionAddinService();
        }

        #endregion
    }
}
