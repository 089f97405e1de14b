/*
 * Starts and stops the question import add-in: Start loads this add-in's language resources for
 * the current language and registers a factory for the question import service with the core, and
 * Dispose removes that registration. The registered factory returns a new QuestionImportService on
 * every request, so callers never share a service instance.
 */
using System.Windows;
using AddinService;
using AddinService.Interface.QuestionImport;
using AddinService.Utils;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.UIResources.Controls;
using RalmeNix.QuestionImport.Service;

namespace RalmeNix.QuestionImport
{
    /// <summary>
    /// 插件主类
    /// </summary>
    public class Addin : IAddIn
    {
        /// <summary>
        /// 启动插件
        /// </summary>
        public void Start()
        {
            //语言
            LanguageUtils.LoadLanguage("RalmeNix.QuestionImport",
                BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType());
            //注册试题导入服务
            CoreFactory.GetInstance().RegisterServiceFactory<IQuestionImportServiceFactory>(
                () => new QuestionImportServiceFactory(),
                null);
        }

        /// <summary>
        /// 卸载插件
        /// </summary>
        public void Dispose()
        {
            // Dispose undoes only the factory registration made in Start; the language resources
            // loaded there are not touched.
            CoreFactory.GetInstance().UnRegisterServiceFactory<IQuestionImportServiceFactory>(null);
        }
    }

    /// <summary>
    /// 试题导入服务的工厂
    /// </summary>
    public class QuestionImportServiceFactory : IQuestionImportServiceFactory
    {
        /// <summary>
        /// 获取试题导入服务
        /// </summary>
        /// <returns></returns>
        public IQuestionImportService GetQuestionImportService()
        {
            return new QuestionImportService();
        }
    }
}
