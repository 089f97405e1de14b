/*
 * Factory returning the question service.
 */
using RalmeNix.Core.Interface.Addin;

namespace AddinService.Interface.Question
{
    public interface IQuestionServiceFactory : IServiceFactoryBase
    {
        Service.IQuestionService GetQuestionService();
    }
}
