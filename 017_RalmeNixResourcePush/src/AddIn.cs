/*
 * Plug-in entry point: Start loads this add-in's language resources for the current language type
 * and registers a factory that creates a ResourcePushServiceFactory under
 * IResourcePushServiceFactory. Dispose unregisters that factory.
 */
using AddinService.Utils;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;

namespace RalmeNix.ResourcePush
{
    public class AddIn : IAddIn
    {
        public void Start()
        {
            LanguageUtils.LoadLanguage("RalmeNix.ResourcePush", BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType());
            CoreFactory.GetInstance().RegisterServiceFactory<AddinService.Interface.ResourcePush.IResourcePushServiceFactory>(() =>
            {
                return new ResourcePushServiceFactory();
            });
        }

        public void Dispose()
        {
            CoreFactory.GetInstance().UnRegisterServiceFactory<AddinService.Interface.ResourcePush.IResourcePushServiceFactory>();
        }
    }
}
