/*
 * Factory returning the learn-to-practice service.
 */
using RalmeNix.Core.Interface.Addin;

namespace AddinService.Interface.LearnToPractice
{
    public interface ILearnToPracticeServiceFactory : IServiceFactoryBase
    {
        ILearnToPracticeService GetLearnToPracticeService();
    }
}
