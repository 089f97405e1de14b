/*
 * Loads this add-in's language strings for the current language type, then registers a factory for
 * IResourceOnlineServiceFactory with the core. Dispose removes that registration again.
 */
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.GlobalLanguage;
using RalmeNix.ResourceOnline.Service;

namespace RalmeNix.ResourceOnline
{
    /// <summary>
    /// 联网资源插件
    /// </summary>
    public class AddIn:IAddIn
    {
        public void Start()
        {
            AddinService.Utils.LanguageUtils.LoadLanguage("RalmeNix.ResourceOnline", BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType());
            // The factory is passed as a delegate, so a ResourceOnlineServiceFactory is built when
            // the core invokes it.
            CoreFactory.GetInstance().RegisterServiceFactory<AddinService.Interface.ResourceOnline.IResourceOnlineServiceFactory>(() => new ResourceOnlineServiceFactory());
            
        }

        public void Dispose()
        {
            CoreFactory.GetInstance().UnRegisterServiceFactory<AddinService.Interface.ResourceOnline.IResourceOnlineServiceFactory>();
        }
    }
}
