/*
 * Fetches the server's configuration list and keeps it as a static dictionary with lowercased
 * keys, which the rest of the framework reads by ConfigKeyEnum. InitServerConfig must run before
 * either lookup method can find anything, and ClearServerConfig drops the dictionary again. Both
 * readers use the same key, the lowercased enum name, and the same value handling: trim, then
 * optionally add a trailing slash. They differ only on a missing or blank entry: GetEmptyOrConfig
 * returns an empty string, while GetAppConfigValue throws.
 */
using System;
using System.Collections.Generic;
using RalmeNix.BusinessFramework.Language;
using RalmeNix.BusinessFramework.Model;
using RalmeNix.BusinessFramework.Services;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.System.getAppConfigInfo;
using MelroRex.LaunchUtils;
using RalmeNixLogType = MelroRex.LaunchUtils.Log.LogType;

namespace RalmeNix.BusinessFramework.BaseBusiness
{
    /// <summary>
    /// 服务器配置项操作类
    /// </summary>
    internal class AppConfigBiz
    {
        /// <summary>
        /// Null until InitServerConfig succeeds and again after ClearServerConfig; keys are
        /// lowercased keyIds, so every lookup must lowercase its key too.
        /// </summary>
        public static Dictionary<string, string> ServerConfig { get; private set; }

        /// <summary>
        /// 获取后台系统配置项
        /// </summary>
        /// <returns></returns>
        private static Dictionary<string, string> GetAppConfigInfo()
        {
            // The request names three modules, which MouleIdEnumUtils combines into the single
            // application id value sent to the server.
            var appid = MouleIdEnumUtils.GetIds(MouleIdEnum.PrepareCenter, MouleIdEnum.TeachingCenter, MouleIdEnum.QuestionCenter);
            GetAppConfigInfoReq req = new GetAppConfigInfoReq
            {
                applicationId = appid
            };
            var bService = new BusinessService<GetAppConfigInfoReq, GetAppConfigInfoResp>();
            GetAppConfigInfoResp obj;
            var succeeded = bService.GetJsonData(req, out obj, true);
            var errMSg = LanguageFactory.LanguageKeys.BusinessFramework_GetConfigDataResultEmpy;

            // A failed call, a null reply and a missing or empty configList all end in the same
            // localized exception, so callers cannot tell these cases apart.
            if (succeeded && obj != null)
            {
                if (obj.configList != null && obj.configList.Length > 0)
                {
                    Dictionary<string, string> dicAppConfig = new Dictionary<string, string>();
                    foreach (GetAppConfigInfoResp.Config config in obj.configList)
                    {
                        // Keys are compared after lowercasing, so for keyIds such as "ResServer"
                        // and "resserver" the first entry wins and later duplicates are dropped.
                        if (!dicAppConfig.ContainsKey(config.keyId.ToLower()))
                        {
                            dicAppConfig.Add(config.keyId.ToLower(), config.keyValue);
                        }
                    }
                    return dicAppConfig;
                }
                else
                {
                    throw new Exception(errMSg);
                }
            }
            else
            {
                throw new Exception(errMSg);
            }
        }

        /// <summary>
        /// 异实初始化所有服务器配置项
        /// </summary>
        public static void InitServerConfig()
        {
            try
            {
                // If the fetch throws, the error is only logged and ServerConfig keeps whatever it
                // held before, which is null on a first start.
                ServerConfig = GetAppConfigInfo();
            }
            catch (Exception ex)
            {
                Log.Write(RalmeNixLogType.Error, ex, "获取服务器配置项出错");
            }
        }

        /// <summary>
        /// 清空服务器配置项
        /// </summary>
        public static void ClearServerConfig()
        {
            ServerConfig = null;
        }

        /// <summary>
        /// 通过服务器配置项枚举类型获取配置项
        /// </summary>
        /// <param name="configKeyEnum">服务器配置项枚举类型</param>
        /// <param name="backLash">后面是否包含/</param>
        /// <returns></returns>
        public static string GetEmptyOrConfig(ConfigKeyEnum configKeyEnum, bool backLash = true)
        {
            var item = EnumUtils.EnumToString(configKeyEnum);
            item = item.ToLower();
            // Every missing or unusable case returns an empty string instead of throwing, which is
            // what sets this method apart from GetAppConfigValue.
            if (ServerConfig == null || ServerConfig.Count < 1)
            {
                return string.Empty;
            }
            // 获取服务器地址
            if (!ServerConfig.ContainsKey(item))
            {
                return string.Empty;
            }
            string result;
            ServerConfig.TryGetValue(item, out result);
            if (string.IsNullOrEmpty(result))
            {
                return string.Empty;
            }
            // Trimming comes after the first emptiness check, so the second check catches values
            // made only of spaces.
            result = result.Trim();
            if (string.IsNullOrEmpty(result))
            {
                return string.Empty;
            }
            if (backLash)
            {
                // Example: a stored " base " trims to "base" and becomes "base/", while "base/" is
                // left unchanged.
                result = result.EndsWith("/") ? result : result + "/";
            }
            return result;
        }

        /// <summary>
        /// 通过服务器配置项枚举类型获取配置项
        /// </summary>
        /// <param name="configKeyEnum">服务器配置项枚举类型</param>
        /// <param name="backLash">后面是否包含/</param>
        /// <returns></returns>
        public static string GetAppConfigValue(ConfigKeyEnum configKeyEnum, bool backLash=true)
        {
            var item = EnumUtils.EnumToString(configKeyEnum);
            // Each failure here throws instead of returning empty; the key name in the first
            // message is not yet lowercased.
            if (ServerConfig == null)
            {
                throw new Exception("获取系统配置错误，ServerConfig 为空无法获取key="+item);
            }
            item = item.ToLower();
            if (!ServerConfig.ContainsKey(item))
            {
                throw new Exception("获取系统配置错误，字典中不包含key无法获取key=" + item);
            }
            string result;
            ServerConfig.TryGetValue(item, out result);
            if (string.IsNullOrEmpty(result))
            {
                throw new Exception("获取系统配置错误，result为空获取key=" + item+"为空");
            }
            result = result.Trim();
            if (string.IsNullOrEmpty(result))
            {
                throw new Exception("获取系统配置错误，result为空获取key=" + item + "为空");
            }
            if (backLash)
            {
                result = result.EndsWith("/") ? result : result + "/";
            }
            return result;
        }
    }
}
