/*
 * Plugs the paper service into the core: on start it loads this add-in's language resources for
 * the current language type, then registers a factory for paper services, and on dispose it
 * unregisters that factory.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.Paper.Service;
using AddinService.Interface.Paper;
using AddinService.Utils;
namespace RalmeNix.Paper
{
    public class Addin : IAddIn
    {
        public void Start()
        {
            AddinService.Utils.LanguageUtils.LoadLanguage("RalmeNix.Paper",
                                            BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType());
            CoreFactory.GetInstance().RegisterServiceFactory<IPaperServiceFactory>(() => { return new PaperServiceFactory(); }, null);
        }

        public void Dispose()
        {
            CoreFactory.GetInstance().UnRegisterServiceFactory<IPaperServiceFactory>(null);
        }
    }

    class PaperServiceFactory : IPaperServiceFactory
    {
        public IPaperService GetPaperService
        {
            // Each read of this property builds a new PaperService, so callers never share one
            // instance.
            get { return new PaperService(); }
        }
    }
}
