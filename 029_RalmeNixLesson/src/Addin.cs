/*
 * Plugs the lesson module into the core. On start it loads the module's language resources for the
 * current language and registers a factory for the lesson service, and on dispose it unregisters
 * that factory.
 */
using AddinService;
using AddinService.Interface.Lesson;
using AddinService.Utils;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.Lesson.Service;

namespace RalmeNix.Lesson
{
    class Addin : IAddIn
    {
        public void Start()
        {
            LanguageUtils.LoadLanguage("RalmeNix.Lesson", BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType());
            CoreFactory.GetInstance().RegisterServiceFactory<ILessonServiceFactory>(() => new LessonServiceFactory());
        }

        public void Dispose()
        {
            CoreFactory.GetInstance().UnRegisterServiceFactory<ILessonServiceFactory>();
        }
    }

    class LessonServiceFactory:ILessonServiceFactory
    {
        private static LessonService _lessonService;

        public AddinService.Interface.Lesson.Service.ILessonService GetLessonService()
        {
            // Creates the LessonService on the first call; because the field is static, every
            // factory instance returns that same object.
            return _lessonService ?? (_lessonService = new LessonService());
        }
    }
}
