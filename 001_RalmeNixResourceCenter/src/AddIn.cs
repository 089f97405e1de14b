using AddinService.Interface.ResourceCenter;
using AddinService.Utils;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;

namespace RalmeNix.ResourceCenter
{
    public class AddIn : IAddIn
    {
        public void Start()
        {
            LanguageUtils.LoadLanguage("RalmeNix.ResourceCenter", BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType());
            CoreFactory.GetInstance().RegisterServiceFactory<IResourceCenterServiceFactory>(() => new ResourceCenterServiceFactory());
        }

        public void Dispose()
        {
            CoreFactory.GetInstance().UnRegisterServiceFactory<IResourceCenterServiceFactory>();
        }
    }
}
