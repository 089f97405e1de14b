/*
 * Connects the teacher center to the host add-in system: Start loads this assembly's language
 * resources for the current language and then registers a factory that builds
 * TeacherCenterServiceFactory, and Dispose unregisters it.
 */
using AddinService.Interface.TeachCenter;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;

namespace RalmeNix.TeacherCenter
{
    /// <summary>
    /// 插件接口实现
    /// </summary>
    public class AddIn : IAddIn
    {
        /// <summary>
        /// 启动处理
        /// </summary>
        public void Start()
        {
            AddinService.Utils.LanguageUtils.LoadLanguage(this.GetType().Assembly.GetName().Name, BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType());
            //服务初始化
            CoreFactory.GetInstance().RegisterServiceFactory<ITeacherCenterServiceFactory>(() => new TeacherCenterServiceFactory());
        }

        /// <summary>
        /// 注销服务
        /// </summary>
        public void Dispose()
        {
            // Removes the registration made in Start, so the teacher center services can no longer
            // be resolved through CoreFactory.
            CoreFactory.GetInstance().UnRegisterServiceFactory<ITeacherCenterServiceFactory>();
        }
    }
}
