/*
 * Acts as the add-in entry point. Start loads the class-test language resources for the current
 * language type and registers a factory delegate for the class-test service factory interface.
 * Dispose removes that registration under the same interface type.
 */
using AddinService.Utils;
using RalmeNix.BusinessCommon;
using RalmeNix.ClassTest.Service;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;

namespace RalmeNix.ClassTest
{
    public class AddIn : IAddIn
    {
        public void Start()
        {
            LanguageUtils.LoadLanguage("RalmeNix.ClassTest", BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType());
            CoreFactory.GetInstance().RegisterServiceFactory<AddinService.Interface.ClassTest.IClassTestServiceFactory>(() => { return new ClassTestServiceFactory(); });
        }

        public void Dispose()
        {
            CoreFactory.GetInstance().UnRegisterServiceFactory<AddinService.Interface.ClassTest.IClassTestServiceFactory>();
        }
    }
}
