/*
 * Reads the limit on normal-resource attachments from app configuration through a lazily created
 * single instance, falling back to 5 when the setting cannot be read or parsed.
 */
using System;
using AddinService.Interface.BusinessCommon;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.BusinessCommon.ServerConfig
{
    class GlobalConfigService : IGlobalConfigService
    {
        /// <summary>
        /// 全局变量服务的单例
        /// </summary>
        private static GlobalConfigService _instance;

        private const int attachLimitNormalResDefaultValue = 5;

        public static GlobalConfigService GetInstance()
        {
            // The instance is created on the first call and reused on later calls.
            return _instance ?? (_instance = new GlobalConfigService());
        }
        private GlobalConfigService()
        {
        }

        public int AttachLimitNormalRes
        {
            get
            {
                try
                {
                    int value;
                    string valueStr = AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.AttachLimitNormalRes, false);
                    // A setting of "8" yields 8, while an empty or non-numeric setting such as
                    // "abc" yields the default 5.
                    if (int.TryParse(valueStr, out value))
                    {
                        return value;
                    }
                    else
                    {
                        return attachLimitNormalResDefaultValue;
                    }
                }
                catch (Exception ex)
                {
                    // A read failure is logged at Info level and swallowed, so callers never see
                    // the exception.
                    Log.Write(MelroRex.LaunchUtils.Log.LogType.Info, ex.ToString());
                    return attachLimitNormalResDefaultValue;//如果异常就返回5张
                }
            }
            // Assignments are discarded, and each read queries the configuration again.
            set
            { }
        }
    }
}
