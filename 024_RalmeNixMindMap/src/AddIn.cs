/*
 * Hooks the mind map module into the host. Start passes the module name and the current language
 * type to LoadLanguage, then registers a factory that builds a new MindMapServiceFactory for
 * IMindMapServiceFactory; Dispose unregisters that factory.
 */
using AddinService.Interface.MindMap;
using RalmeNix.Core;
using RalmeNix.BusinessCommon;
using RalmeNix.Core.Interface.Addin;

namespace RalmeNix.MindMap
{
    public class AddIn : IAddIn
    {
        public void Start()
        {
            AddinService.Utils.LanguageUtils.LoadLanguage("RalmeNix.MindMap", BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType());
            CoreFactory.GetInstance().RegisterServiceFactory<IMindMapServiceFactory>(() => new MindMapServiceFactory(), null);
        }

        public void Dispose()
        {
            CoreFactory.GetInstance().UnRegisterServiceFactory<IMindMapServiceFactory>(null);
        }
    }
}
