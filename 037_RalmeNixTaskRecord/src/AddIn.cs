/*
 * Plugin entry point for the task-record module. Start loads the module's language resources for
 * the language the launch service reports, then registers a creator with the core that returns a
 * new TaskRecordServiceFactory. Dispose unregisters it.
 */
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using AddinService.Interface.TaskRecord;
using AddinService.Utils;
using RalmeNix.BusinessCommon;
using RalmeNix.TaskRecord.Service;
using RalmeNix.BusinessLaunchCommon;

namespace RalmeNix.TaskRecord
{
    /// <summary>
    /// 任务记录模块插件的业务逻辑实现部分
    /// 注册 任务模块 插件工厂
    /// </summary>
    public class AddIn : IAddIn
    {
        /// <summary>
        /// 插件开始启用
        /// </summary>
        public void Start()
        {

            // Runs before the registration, so if language loading throws, Start exits and the
            // factory is never registered.
            LanguageUtils.LoadLanguage("RalmeNix.TaskRecord", BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType());
            CoreFactory.GetInstance().RegisterServiceFactory<ITaskRecordServiceFactory>(() =>
                {
                    return new TaskRecordServiceFactory();
                });


        }

        /// <summary>
        /// 资源释放
        /// </summary>
        public void Dispose()
        {
            CoreFactory.GetInstance().UnRegisterServiceFactory<ITaskRecordServiceFactory>();
        }

    }
}
