/*
 * Loads the module function configuration at login and stores the resulting system configuration
 * in the context. Logout clears that configuration's module settings.
 */
using AddinService.Enum;
using RalmeNix.BusinessCommon.CommonService;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using AddinService.Interface.Runtime;

namespace RalmeNix.BusinessCommon.RunTimeProcessPart
{
    /// <summary>
    /// 登录组件
    /// 模块配置初始化
    /// </summary>
    class ModuleConfigPart : LauchPartBase, ILoginPart, ILoginOutPart
    {
        #region ILoginPart

        public JobsPriority LoginPriority
        {
            get
            {
                return JobsPriority.Higher;
            }
            set
            {
                
            }
        }

        public bool PartLogin(AddinService.Interface.Context.IContext context, out string errorString)
        {
            //初始化模块功能配置
            FunctionConfigService functionConfig = FunctionConfigService.GetInstance();
            // The query runs before GetSystemConfig is read, so the context receives the
            // configuration from this query.
            functionConfig.QueryFunctionConfig();
            context.SystemConfig = functionConfig.GetSystemConfig();

            errorString = string.Empty;
            return true;
          
        }

        #endregion


        #region ILoginOutPart 成员

        /// <summary>
        /// Unlike the other priorities in these parts, this is an auto-property: it reports
        /// whatever was assigned, or the enum default if nothing was.
        /// </summary>
        public JobsPriority LoginOutPriority
        {
            get;
            set;
        }

        public bool PartLoginOut(AddinService.Interface.Context.IContext context, out string errorMessage)
        {
            // SystemConfig can be null if no login has set it; then nothing is cleared.
            if (context.SystemConfig != null)
                context.SystemConfig.PreparationConfig.ModuleSettings.Clear();
            errorMessage = string.Empty;
            return true;
        }

        #endregion

        public void Dispose()
        {
        }
    }
}
