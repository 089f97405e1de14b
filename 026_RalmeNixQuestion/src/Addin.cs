/*
 * Plugs the question module into the host: Start loads its language resources and then registers a
 * question service factory with the core, and Dispose removes that registration again.
 */
using RalmeNix.Core.Interface.Addin;
using RalmeNix.Core;

using RalmeNix.BusinessLaunchCommon;
using RalmeNix.BusinessCommon;
using AddinService.Interface.Question;
using RalmeNix.Question.Service;
namespace RalmeNix.Question
{
    public class Addin : IAddIn
    {
        #region IAddIn 成员

        /// <summary>
        /// Addin启动时，初始化资源，向Core注册自身的实例
        /// </summary>
        public void Start()
        {
            AddinService.Utils.LanguageUtils.LoadLanguage("RalmeNix.Question", RalmeNix.BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType());

            // Each call of the registered lambda builds a new QuestionServiceFactory.
            RalmeNix.Core.CoreFactory.GetInstance().RegisterServiceFactory<IQuestionServiceFactory>(() => { return new QuestionServiceFactory(); }, null);

        }

        /// <summary>
        /// Addin停止时，释放资源
        /// </summary>
        public void Dispose()
        {
            // Undoes the registration made in Start for the same interface type, passing null as
            // Start does.
            RalmeNix.Core.CoreFactory.GetInstance().UnRegisterServiceFactory<IQuestionServiceFactory>(null);
        }

        #endregion
    }
}
