/*
 * Add-in entry point: Start loads the language pack for the current language type and registers a
 * creator for IVoteServiceFactory with the core, and Dispose unregisters it, so the factory can be
 * resolved between those two calls.
 */
using AddinService;
using AddinService.Interface.Vote;
using AddinService.Utils;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.UIResources;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.Vote
{
    public class Addin: Core.Interface.Addin.IAddIn
    {
        public void Start()
        {
            /*加载语言包*/
            LanguageUtils.LoadLanguage("RalmeNix.Vote", BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType()); 

            CoreFactory.GetInstance().RegisterServiceFactory<IVoteServiceFactory>(() => new VoteServiceFactory());
        }

        public void Dispose()
        {
            CoreFactory.GetInstance().UnRegisterServiceFactory<IVoteServiceFactory>();
        }
    }
}
