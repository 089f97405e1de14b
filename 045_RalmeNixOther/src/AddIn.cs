/*
 * Plugs the Other module into the host. Start loads this module's language resources for the
 * host's current language and registers a factory delegate for the Other service factory
 * interface. Dispose unregisters that interface.
 */
using AddinService.Utils;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;

namespace RalmeNix.Other
{
  public class AddIn : IAddIn
  {
    public void Start()
    {
      // 多语言
      LanguageUtils.LoadLanguage("RalmeNix.Other",BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType());

      // 向主系统注册ServiceFactory 
      CoreFactory.GetInstance().RegisterServiceFactory<AddinService.Interface.Other.IOtherServiceFactory>(() =>
      {
        // Each call of the delegate builds a new factory, but the service it hands out is shared
        // through a static field.
        return new OtherServiceFactory();
      });
    }

    public void Dispose()
    {
      // 向主系统注销ServiceFactory 
      RalmeNix.Core.CoreFactory.GetInstance().UnRegisterServiceFactory<AddinService.Interface.Other.IOtherServiceFactory>();
    }
  }
}
