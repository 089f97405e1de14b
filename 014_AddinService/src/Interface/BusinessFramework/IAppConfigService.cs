/*
 * Reads configuration values by ConfigKeyEnum, in a necessary and an optional form. Both take a
 * backLash flag that defaults to true.
 */
using RalmeNix.JsonModel.Enum;

namespace AddinService.Interface.BusinessFramework
{
    public interface IAppConfigService
    {
        string GetAppConfigNecessaryValue(ConfigKeyEnum configKeyEnum, bool backLash = true);

        string GetAppConfigOptionalValue(ConfigKeyEnum configKeyEnum, bool backLash = true);
    }
}
