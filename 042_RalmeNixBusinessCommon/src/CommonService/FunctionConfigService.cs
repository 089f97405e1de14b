/*
 * Loads the current user's function configuration from a remote service, builds a
 * SystemConfigModel from it, and saves edits back to that service. The query parses the returned
 * JSON string into the working model, falling back to full defaults when the call fails, the
 * string is empty or parsing throws. It then applies section resets and overlays per-module load
 * flags from the response's flat key/value list. Saving sends the model twice, as full JSON and
 * flattened into that same kind of key/value list. Both paths leave a separate copy in the cache
 * field. GetSystemConfig returns null until a query has run or SetSystemConfig has been called.
 */
using System.Collections.Generic;
using System.Linq;
using AddinService.Interface.BusinessCommon;
using AddinService.Model.SystemConfig;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.BusinessFramework.Services;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.System;
using RalmeNix.JsonModel.System.insertFunctionConfig;
using RalmeNix.JsonModel.System.queryFunctionConfig;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessCommon.CommonService
{
    internal class FunctionConfigService : IFunctionConfigService
    {
        #region Singleton

        private FunctionConfigService()
        {
        }

        private static FunctionConfigService _instance;

        public static FunctionConfigService GetInstance()
        {
            // The instance is created on the first call, and every later call returns that same
            // instance.
            return _instance ?? (_instance = new FunctionConfigService());
        }

        #endregion Singleton

        #region Properties
        /// <summary>
        /// Working model that the query replaces wholesale; GetSystemConfig hands out this same
        /// object, so callers edit it in place.
        /// </summary>
        private SystemConfigModel _systemConfig { get; set; }

        /// <summary>
        /// Snapshot built by serializing to JSON and reading it back, so it shares no objects with
        /// the model it was copied from and later edits to that model leave it unchanged.
        /// </summary>
        private SystemConfigModel _systemConfigCache { get; set; }

        /// <summary>
        /// Fixed application id sent with every query and insert request.
        /// </summary>
        private const string AppId = "10001000";
        #endregion


        /// <summary>
        /// The out parameter always receives the service response, even when the call fails. Every
        /// path leaves the working model non-null and refreshes the cache from it.
        /// </summary>
        private void QueryFunctionConfig(QueryFunctionConfigReq req, out QueryFunctionConfigResp res)
        {
            QueryFunctionConfigResp response;
            string error;
            var business = new BusinessService<QueryFunctionConfigReq, QueryFunctionConfigResp>();
            // This call is synchronous; result says whether it succeeded, and response can still
            // be null when it did.
            var result = business.GetJsonData(req, out response, out error, true);
            if (result)
            {
                res = response;
                if (res != null && !string.IsNullOrEmpty(res.configString))
                {
                    try
                    {
                        _systemConfig = null;
                        _systemConfig = JsonConvertUtils.JsonToObject<SystemConfigModel>(res.configString);
                        // Teach defaults are reapplied when BasePath is missing or empty, or
                        // whenever ButtonsUsefull is present. A null TeachConfig throws here and
                        // lands in the catch, which replaces the whole model with defaults.
                        if (_systemConfig.TeachConfig.BasePath == null ||
                            _systemConfig.TeachConfig.BasePath.Count == 0 ||
                            _systemConfig.TeachConfig.ButtonsUsefull != null)
                            _systemConfig.TeachConfig.SetDefault(false);
                        // This is a raw text check on the JSON: if the key never appears in it,
                        // the flag is forced to true instead of keeping the deserialized value.
                        if (!res.configString.Contains("ShowResourceList"))
                        {
                            _systemConfig.TeachConfig.ShowResourceList = true;
                        }
                        // A missing preparation section, or one with no module settings, is
                        // rebuilt here before the later resets run.
                        if (_systemConfig.PreparationConfig == null || _systemConfig.PreparationConfig.ModuleSettings.Count < 1)
                        {
                            _systemConfig.ResetPreparationConfig();
                        }

                    }
                    catch (System.Exception)
                    {
                        // Any exception during parsing or the fix-ups above discards the partly
                        // built model and starts again from full defaults.
                        _systemConfig = new SystemConfigModel();
                        _systemConfig.SetDefault();
                    }
                }
                else
                {
                    _systemConfig = new SystemConfigModel();
                    _systemConfig.SetDefault();
                }
            }
            else
            {
                // On a failed call the caller still receives whatever response came back, which
                // may be null.
                res = response;
                _systemConfig = new SystemConfigModel();
                _systemConfig.SetDefault();
            }
            // These three resets run on every path, after the model is chosen and before the
            // remote flags are matched onto it.
            _systemConfig.ResetPreparationConfig();
            _systemConfig.ResetResxCenterConfig();
            _systemConfig.ResetAppCenterConfig();
            MatchRemoteSetting(response);
            // The cache is taken after matching, so it holds the remote flags too.
            var cache = JsonConvertUtils.ObjToJson(_systemConfig, false);
            _systemConfigCache = JsonConvertUtils.JsonToObject<SystemConfigModel>(cache);
        }

        /// <summary>
        /// Copies load flags from the response list onto the preparation, resource-centre and
        /// app-centre sections and their function entries. Keys are compared after lower-casing and
        /// trimming, and the first matching entry wins. A value of "1" sets IsLoad true and any
        /// other value sets it false. Keys absent from the list leave the flag as it was. For
        /// example, an entry " ABC " with value "0" matches ModuleKey "abc" and sets IsLoad to
        /// false.
        /// </summary>
        private void MatchRemoteSetting(QueryFunctionConfigResp resp)
        {
            // Nothing changes when there is no response or no module list.
            if (resp == null || resp.configModuleList == null || _systemConfig == null)
                return;

            var preModue = resp.configModuleList.Where(o => o.configKey.ToLower().Trim().Equals(_systemConfig.PreparationConfig.ModuleKey.ToLower().Trim()));
            if (preModue.Any())
            {
                _systemConfig.PreparationConfig.IsLoad = preModue.FirstOrDefault().configValue == "1" ? true : false;
            }

            if (_systemConfig.PreparationConfig.ModuleSettings != null && _systemConfig.PreparationConfig.ModuleSettings.Count > 0)
            {
                foreach (var moduleConfig in _systemConfig.PreparationConfig.ModuleSettings)
                {
                    var module = resp.configModuleList.Where(o => o.configKey.ToLower().Trim().Equals(moduleConfig.Value.ModuleKey.ToLower().Trim()));
                    if (module.Any())
                    {
                        moduleConfig.Value.IsLoad = module.FirstOrDefault().configValue == "1" ? true : false;
                    }
                    if (moduleConfig.Value.FunctionSettings != null && moduleConfig.Value.FunctionSettings.Count >= 1)
                    {
                        foreach (var funConfig in moduleConfig.Value.FunctionSettings)
                        {
                            var functManage = resp.configModuleList.Where(o => o.configKey.ToLower().Trim().Equals(funConfig.Value.ModuleKey.ToLower().Trim()));
                            if (functManage.Any())
                            {
                                funConfig.Value.IsLoad = functManage.FirstOrDefault().configValue == "1" ? true : false;
                            }
                            // The material-manage function also carries a text value stored under
                            // a second key (KeyValueString), which is copied as-is rather than
                            // turned into a flag.
                            if (funConfig.Key == FunctionKey.MaterialManage)
                            {
                                var manageDatachOut = resp.configModuleList.Where(o => o.configKey.ToLower().Trim().Equals(funConfig.Value.KeyValueString.ToLower().Trim()));
                                if (manageDatachOut.Any())
                                {
                                    funConfig.Value.KeyValue = manageDatachOut.FirstOrDefault().configValue;
                                }
                            }
                        }
                    }
                }
            }
            // The resource centre and app centre follow the same pattern: first the section's own
            // flag, then each function's flag.
            var resx = resp.configModuleList.Where(o => o.configKey.ToLower().Trim().Equals(_systemConfig.ResxCenterConfig.ModuleKey.ToLower().Trim()));
            if (resx.Any())
            {
                _systemConfig.ResxCenterConfig.IsLoad = resx.FirstOrDefault().configValue == "1" ? true : false;
            }
            if (_systemConfig.ResxCenterConfig.FunctionSettings != null && _systemConfig.ResxCenterConfig.FunctionSettings.Count > 0)
            {
                foreach (var funConfig in _systemConfig.ResxCenterConfig.FunctionSettings)
                {
                    var module = resp.configModuleList.Where(o => o.configKey.ToLower().Trim().Equals(funConfig.Value.ModuleKey.ToLower().Trim()));
                    if (module.Any())
                    {
                        funConfig.Value.IsLoad = module.FirstOrDefault().configValue == "1" ? true : false;
                    }
                }
            }
            var app = resp.configModuleList.Where(o => o.configKey.ToLower().Trim().Equals(_systemConfig.AppCenterConfig.ModuleKey.ToLower().Trim()));
            if (app.Any())
            {
                _systemConfig.AppCenterConfig.IsLoad = app.FirstOrDefault().configValue == "1" ? true : false;
            }
            if (_systemConfig.AppCenterConfig.FunctionSettings != null && _systemConfig.AppCenterConfig.FunctionSettings.Count > 0)
            {
                foreach (var funConfig in _systemConfig.AppCenterConfig.FunctionSettings)
                {
                    var module = resp.configModuleList.Where(o => o.configKey.ToLower().Trim().Equals(funConfig.Value.ModuleKey.ToLower().Trim()));
                    if (module.Any())
                    {
                        funConfig.Value.IsLoad = module.FirstOrDefault().configValue == "1" ? true : false;
                    }
                }
            }
        }

        /// <summary>
        /// 查看配置
        /// </summary>
        /// <returns></returns>
        public string QueryFunctionConfig()
        {
            // Without a logged-in user account, no request is sent, "" is returned and the working
            // model keeps its previous value, which may be null.
            if (CurrentContext.Value.CurrentLoginUser.UserInfo != null && CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount != null)
            {
                QueryFunctionConfigResp functionConfigResp;
                this.QueryFunctionConfig(new QueryFunctionConfigReq()
                    {
                        appId = AppId,
                        userId = CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount,
                    }, out functionConfigResp);
                if (functionConfigResp != null)
                {
                    // Returns the raw config string from the response, which can itself be null or
                    // empty even though the model was already built above.
                    return functionConfigResp.configString;
                }
            }
            return "";
        }

        /// <summary>
        /// 获取当前系统配置
        /// </summary>
        /// <returns></returns>
        public SystemConfigModel GetSystemConfig()
        {
            // Returns the live working object, not a copy; it is null until a query or
            // SetSystemConfig has run.
            return _systemConfig;
        }

        /// <summary>
        /// 设置系统配置
        /// </summary>
        public void SetSystemConfig(SystemConfigModel systemConfig)
        {
            // Only the working model is replaced; the cache keeps its earlier snapshot until an
            // insert succeeds or SetSystemConfigCache is called.
            _systemConfig = systemConfig;
        }

        /// <summary>
        /// 添加方案
        /// </summary>
        /// <returns></returns>
        public bool InsertFunctionConfig(SystemConfigModel systemConfig)
        {
            // Returns false without sending anything when no user account is logged in.
            if (CurrentContext.Value.CurrentLoginUser.UserInfo != null && CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount != null)
            {
                var req = new InsertFunctionConfigReq()
                {
                    appId = AppId,
                    configString = JsonConvertUtils.ObjToJson(systemConfig, false),
                    userId = CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount
                };
                // List order is: the preparation flag, then each module flag followed by its
                // function flags, then the teach, resource-centre and app-centre flags, then the
                // resource-centre functions and finally the app-centre functions. A
                // material-manage function adds its text entry just before its own flag.
                var preInfo = new List<ConfigModule>();
                var preModule = new ConfigModule()
                {
                    configKey = systemConfig.PreparationConfig.ModuleKey,
                    configValue = systemConfig.PreparationConfig.IsLoad ? "1" : "0"
                };
                preInfo.Add(preModule);
                foreach (var keyValuePair in systemConfig.PreparationConfig.ModuleSettings)
                {
                    var item = new ConfigModule()
                        {
                            configKey = keyValuePair.Value.ModuleKey,
                            configValue = keyValuePair.Value.IsLoad ? "1" : "0"
                        };
                    preInfo.Add(item);
                    if (keyValuePair.Value.FunctionSettings != null && keyValuePair.Value.FunctionSettings.Count >= 1)
                    {
                        foreach (var funConfig in keyValuePair.Value.FunctionSettings)
                        {
                            var preManagerItem = new ConfigModule()
                            {
                                configKey = funConfig.Value.ModuleKey,
                                configValue = funConfig.Value.IsLoad ? "1" : "0"
                            };
                            if (funConfig.Key == FunctionKey.MaterialManage)
                            {
                                var primaryItem = new ConfigModule()
                                    {
                                        configKey = funConfig.Value.KeyValueString,
                                        configValue = funConfig.Value.KeyValue
                                    };
                                preInfo.Add(primaryItem);
                            }
                            preInfo.Add(preManagerItem);
                        }
                    }
                }
                preInfo.Add(new ConfigModule()
                    {
                        configKey = systemConfig.TeachConfig.ModuleKey,
                        configValue = systemConfig.TeachConfig.IsLoad ? "1" : "0"
                    });
                preInfo.Add(new ConfigModule()
                    {
                        configKey = systemConfig.ResxCenterConfig.ModuleKey,
                        configValue = systemConfig.ResxCenterConfig.IsLoad ? "1" : "0"
                    });

                preInfo.Add(new ConfigModule()
                    {
                        configKey = systemConfig.AppCenterConfig.ModuleKey,
                        configValue = systemConfig.AppCenterConfig.IsLoad ? "1" : "0"
                    });
                // Resource-centre and app-centre function flags are sent alongside each centre's
                // own flag.
                if (systemConfig.ResxCenterConfig.FunctionSettings != null)
                {
                    foreach (var resxConfig in systemConfig.ResxCenterConfig.FunctionSettings)
                    {
                        preInfo.Add(new ConfigModule()
                        {
                            configKey = resxConfig.Value.ModuleKey,
                            configValue = resxConfig.Value.IsLoad ? "1" : "0"
                        });
                    }
                }
                foreach (var configest in systemConfig.AppCenterConfig.FunctionSettings)
                {
                    preInfo.Add(new ConfigModule()
                    {
                        configKey = configest.Value.ModuleKey,
                        configValue = configest.Value.IsLoad ? "1" : "0"
                    });
                }
                req.configModuleList = preInfo;
                InsertFunctionConfigResp response;
                var business = new BusinessService<InsertFunctionConfigReq, InsertFunctionConfigResp>();
                string error;
                // Synchronous call, with the same trailing argument as the query.
                var result = business.GetJsonData(req, out response, out error,true);
                if (result)
                {
                    if (response != null)
                    {
                        // The cache copies the submitted model as soon as any response arrives,
                        // before the result code is checked.
                        var cache = JsonConvertUtils.ObjToJson(systemConfig, false);
                        _systemConfigCache = JsonConvertUtils.JsonToObject<SystemConfigModel>(cache);
                        // Only SuccessWithoutResponeBody (101033) counts as a successful save.
                        return (response.serverResult.resultCode == ResultCodeEnum.SuccessWithoutResponeBody) ? true : false;
                    }
                }
                // Reached when the call fails or returns no response body object.
                return false;
            }
            else return false;
        }

        /// <summary>
        /// Returns the snapshot from the last query or answered insert, or whatever
        /// SetSystemConfigCache stored.
        /// </summary>
        public SystemConfigModel GetSystemConfigCache()
        {
            return _systemConfigCache;
        }

        /// <summary>
        /// Stores the given object directly, without the JSON round-trip, so the cache then shares
        /// objects with the caller's model.
        /// </summary>
        public void SetSystemConfigCache(SystemConfigModel systemConfigCache)
        {
            _systemConfigCache = systemConfigCache;
        }
    }
}
