/*
 * Sets up the resource add-in. Start loads the add-in's language pack for the current language and
 * registers an IResourceServiceFactory provider with the core. Dispose removes that registration.
 */
using AddinService.Interface.ResourceAddIn;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.BusinessCommon;

namespace RalmeNix.Resource
{
    public class AddIn : IAddIn
    {
        public void Start()
        {
            //加载语言包
            AddinService.Utils.LanguageUtils.LoadLanguage("RalmeNix.Resource", BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType());

            CoreFactory.GetInstance().RegisterServiceFactory<IResourceServiceFactory>(() =>
            {
                // Each time the core invokes this delegate, it creates a new factory instance.
                return new ResourceServiceFactory();
            });
        }

        public void Dispose()
        {
            CoreFactory.GetInstance().UnRegisterServiceFactory<IResourceServiceFactory>();
        }
    }
}
