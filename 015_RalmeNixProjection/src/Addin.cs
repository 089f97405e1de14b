/*
 * Plugs projection into the host. Start loads the module's language resources for the current
 * language, then registers a delegate that creates ProjectionServiceFactory. Dispose unregisters
 * it, so IProjectionServiceFactory can only be looked up between Start and Dispose.
 */
using AddinService.Interface.Projection;
using AddinService.Utils;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.Projection.Service;

namespace RalmeNix.Projection
{
    public class Addin : IAddIn
    {
        public void Start()
        {
            LanguageUtils.LoadLanguage("RalmeNix.Projection", BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType());
            CoreFactory.GetInstance()
                .RegisterServiceFactory<IProjectionServiceFactory>(() =>
                    {
                        return new ProjectionServiceFactory();
                    });
        }

        public void Dispose()
        {
            CoreFactory.GetInstance().UnRegisterServiceFactory<IProjectionServiceFactory>();
        }
    }
}
