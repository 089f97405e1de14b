using AddinService.Interface.LearnToPractice;
using AddinService.Utils;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;

namespace RalmeNix.LearnToPractice
{
    /// <summary>
    /// Loads the add-in's language, then registers its service factory with the host, as the other
    /// add-ins do; 051 AppBoxView and 060 Courseware ask for ILearnToPracticeServiceFactory.
    /// </summary>
    public class AddIn : IAddIn
    {
        public void Start()
        {
            LanguageUtils.LoadLanguage("RalmeNix.LearnToPractice", BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType());
            CoreFactory.GetInstance().RegisterServiceFactory<ILearnToPracticeServiceFactory>(() => new LearnToPracticeServiceFactory());
        }

        public void Dispose()
        {
            CoreFactory.GetInstance().UnRegisterServiceFactory<ILearnToPracticeServiceFactory>();
        }
    }
}
