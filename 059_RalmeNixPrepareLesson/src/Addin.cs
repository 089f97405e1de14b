/*
 * Plugs the prepare-lesson module into the host. Start loads this module's language strings for
 * the current language type and registers a lambda that returns a PrepareLessonServiceFactory;
 * Dispose removes that registration.
 */
using AddinService.Interface.PrepareLesson;
using AddinService.Utils;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;

namespace RalmeNix.PrepareLesson
{
    //插件
    public class Addin : IAddIn
    {
        //开始
        public void Start()
        {
            LanguageUtils.LoadLanguage("RalmeNix.PrepareLesson", BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType());

            CoreFactory.GetInstance().RegisterServiceFactory<IPrepareLessonServiceFactory>(() =>
            {
                return new PrepareLessonServiceFactory();
            });
        }
        //注销备课服务工厂
        public void Dispose()
        {
            CoreFactory.GetInstance().UnRegisterServiceFactory<IPrepareLessonServiceFactory>();
        }
    }
}
