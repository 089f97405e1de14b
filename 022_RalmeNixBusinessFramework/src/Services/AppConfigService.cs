/*
 * Exposes application configuration lookups through IAppConfigService by forwarding to
 * AppConfigBiz: the necessary-value method calls GetAppConfigValue, the optional one calls
 * GetEmptyOrConfig, and both pass the key and backLash flag unchanged.
 */
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.BusinessFramework.Services
{
    /// <summary>
    /// app配置业务类
    /// </summary>
    internal class AppConfigService:IAppConfigService
    {
        public string GetAppConfigNecessaryValue(ConfigKeyEnum configKeyEnum, bool backLash = true)
        {
            return AppConfigBiz.GetAppConfigValue(configKeyEnum, backLash);
        }

        public string GetAppConfigOptionalValue(ConfigKeyEnum configKeyEnum, bool backLash = true)
        {
            return AppConfigBiz.GetEmptyOrConfig(configKeyEnum, backLash);
        }
        
    }
}
