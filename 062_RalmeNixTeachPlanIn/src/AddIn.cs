/*
 * Hooks the teach-plan add-in into the host. Start loads this assembly's language resources for
 * the current language and registers a delegate that builds a TeachPlanServiceFactory for
 * ITeachPlanServiceFactory. Dispose removes that registration.
 */
using RalmeNix.Core.Interface.Addin;
using AddinService.Interface.TeachPlan;
using RalmeNix.Core;
using static AddinService.Interface.CoreService;
using AddinService.Utils;

namespace RalmeNix.TeachPlanIn
{
	public class AddIn : IAddIn
	{
		public void Start()
		{
			//加载自身的资源文件
			LanguageUtils.LoadLanguage("RalmeNix.TeachPlanIn", RalmeNix.BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType());

			CoreFactory.GetInstance().RegisterServiceFactory<ITeachPlanServiceFactory>(() =>
			{
				return new TeachPlanServiceFactory();
			});
		}

		public void Dispose()
		{
			CoreFactory.GetInstance().UnRegisterServiceFactory<ITeachPlanServiceFactory>();
		}
	}
}
