using AddinService.Interface.LearnToPractice;
using RalmeNix.LearnToPractice.Service;

namespace RalmeNix.LearnToPractice
{
    /// <summary>
    /// Hands out the add-in's one LearnToPracticeService.
    /// </summary>
    internal class LearnToPracticeServiceFactory : ILearnToPracticeServiceFactory
    {
        private static readonly ILearnToPracticeService LearnToPracticeService = new LearnToPracticeService();

        public ILearnToPracticeService GetLearnToPracticeService()
        {
            return LearnToPracticeService;
        }
    }
}
