/*
 * Add-in entry point: Start loads the ExamCenter language resources for the current language and
 * registers the exam center service factory, and Dispose unregisters it.
 */
using AddinService;
using AddinService.Interface.ExamCenter;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.GlobalLanguage;
using RalmeNix.ExamCenter.Service;

namespace RalmeNix.ExamCenter
{
    public class AddIn : IAddIn
    {
        public void Start()
        {
            //加载语言文件
            AddinService.Utils.LanguageUtils.LoadLanguage("RalmeNix.ExamCenter", RalmeNix.BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType());

            // The lambda builds a new ExamCenterServiceFactory each time the core asks for one.
            RalmeNix.Core.CoreFactory.GetInstance().RegisterServiceFactory<IExamCenterServiceFactory>(
                () => { return new ExamCenterServiceFactory(); },
                null);
        }

        public void Dispose()
        {
            RalmeNix.Core.CoreFactory.GetInstance().UnRegisterServiceFactory<IExamCenterServiceFactory>(null);
        }

    }
}
