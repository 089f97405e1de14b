/*
 * Plug-in entry point. Start loads the RalmeNix.ResourceFlow language strings for the host's
 * current language and registers a factory that builds a new ResourceFlowFactory on request.
 * Dispose unregisters that factory.
 */
using AddinService.Utils;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.ResourceFlow.Services;
using AddinService.Interface.ResourceFlow;

namespace RalmeNix.ResourceFlow
{
    public class AddIn : IAddIn
    {
        public void Start()
        {
            LanguageUtils.LoadLanguage("RalmeNix.ResourceFlow",
               BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType());
            CoreFactory.GetInstance().RegisterServiceFactory<IResourceFlowFactory>(() => new ResourceFlowFactory());
        }

        public void Dispose()
        {
            CoreFactory.GetInstance().UnRegisterServiceFactory<IResourceFlowFactory>();
        }
    }
}
