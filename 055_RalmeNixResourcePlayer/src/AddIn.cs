/*
 * Loads this add-in's language resources for the host's current language type and registers a
 * lambda that creates a new ResourcePlayerServiceFactory with the core on Start; Dispose
 * unregisters that factory type.
 */
using AddinService.Utils;
using RalmeNix.Core;
using RalmeNix.BusinessCommon;
using RalmeNix.Core.Interface.Addin;
using AddinService.Interface.ResourcePlayer;

namespace RalmeNix.ResourcePlayer
{
    public class AddIn : IAddIn
    {
        public void Start()
        {
            LanguageUtils.LoadLanguage("RalmeNix.ResourcePlayer", BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType());
            CoreFactory.GetInstance().RegisterServiceFactory<IResourcePlayerServiceFactory>(() => new ResourcePlayerServiceFactory());
        }

        public void Dispose()
        {
            CoreFactory.GetInstance().UnRegisterServiceFactory<IResourcePlayerServiceFactory>();
        }
    }
}
