/*
 * Add-in entry point. Start loads the WorksLibrary language resources for the current language
 * type and registers a delegate for IWorksServiceFactory, and Dispose unregisters that same
 * factory type.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using AddinService.Interface.WorksLibrary;
using AddinService.Utils;
using RalmeNix.WorksLibrary.Service;

namespace RalmeNix.WorksLibrary
{
    /// <summary>
    /// 作品库插件入口
    /// </summary>
    public class Addin : IAddIn
    {
        /// <summary>
        /// 开始
        /// </summary>
        public void Start()
        {
            LanguageUtils.LoadLanguage("RalmeNix.WorksLibrary", BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType()); 
            // Registration passes a lambda rather than an instance, so no WorksServiceFactory
            // exists until the registered delegate is invoked.
            CoreFactory.GetInstance().RegisterServiceFactory<IWorksServiceFactory>(() => new WorksServiceFactory(), null);
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            CoreFactory.GetInstance().UnRegisterServiceFactory<IWorksServiceFactory>(null);
        }
    }
}
