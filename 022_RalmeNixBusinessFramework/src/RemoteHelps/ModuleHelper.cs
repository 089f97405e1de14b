/*
 * Describes the server modules the client can talk to and picks the one this installation belongs
 * to. GetAllModules builds a fresh list on each call, choosing WAN or LAN portal config keys from
 * the current run type. The lookups by id and by name search that list, while CurrentModule maps
 * the ModuleId app setting to an entry and throws when it cannot.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Linq;
using AddinService.Enum;
using AddinService.Model.BusinessFramework;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.BusinessFramework.Model;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using AddinService.Model;
using RalmeNix.BusinessFramework.Language;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessFramework.RemoteHelps
{
    /// <summary>
    /// 模块相关帮助类
    /// </summary>
    internal class ModuleHelper
    {
        /// <summary>
        /// 当前系统所属模块
        /// </summary>
        private static ModuleInfo _currentModule;
        /// <summary>
        /// 所有模块配置信息
        /// </summary>
        private static IEnumerable<ModuleInfo> GetAllModules()
        {
            // Because the list is rebuilt each time, a change to CurrentContext.Value.RunType
            // shows up in the next lookup with no reset needed.
            List<ModuleInfo> modules = new List<ModuleInfo>();
            //添加题库中心模块配置信息
            ModuleInfo moduleInfo=new ModuleInfo();
            moduleInfo.ID = EnumUtils.EnumToString(MouleIdEnum.QuestionCenter);
            moduleInfo.Name = "QuestionCenter";
            moduleInfo.Title = "题库中心";
            moduleInfo.PortalUrlKey = CurrentContext.Value.RunType == RunType.ExtranetOnline ? ConfigKeyEnum.QuestionBankPortal_WAN : ConfigKeyEnum.QuestionBankPortal;
            moduleInfo.PortalUrlPrefix = "";
            moduleInfo.AppIp = "QuestionAppIp";
            moduleInfo.AppPort = "QuestionAppPort";
            moduleInfo.AppAddress = "QuestionAppAddress";
            modules.Add(moduleInfo);
            //添加门户模块配置信息
            moduleInfo =new ModuleInfo();
            // This entry and the last one share the ResourceCenter id and the name
            // "ResourceCenter". Both lookups return the first match, so this entry, with the
            // unified portal keys, is the one found by id or by name.
            moduleInfo.ID = EnumUtils.EnumToString(MouleIdEnum.ResourceCenter);
            moduleInfo.Name = "ResourceCenter";
            moduleInfo.Title = "统一门户";
            moduleInfo.PortalUrlKey = CurrentContext.Value.RunType == RunType.ExtranetOnline ? ConfigKeyEnum.UnifiedPortal_WAN : ConfigKeyEnum.UnifiedPortal;
            moduleInfo.PortalUrlPrefix = "";
            moduleInfo.AppIp = "AiSchoolAppIp";
            moduleInfo.AppPort = "AiSchoolAppPort";
            moduleInfo.AppAddress = "AiSchoolAppAddress";
            modules.Add(moduleInfo);
            moduleInfo = new ModuleInfo();
            moduleInfo.ID = EnumUtils.EnumToString(MouleIdEnum.TeachingCenter);
            moduleInfo.Name = "TeachingCenter";
            moduleInfo.Title = "TeachingCenter";
            // TeachingCenter and PrepareCenter use the same teaching portal keys and the
            // "ClientApi/" prefix. They resolve to the same portal base and differ only in their
            // App setting names.
            moduleInfo.PortalUrlKey = CurrentContext.Value.RunType == RunType.ExtranetOnline ? ConfigKeyEnum.WanPortalUrl_Teaching: ConfigKeyEnum.LanPortalUrl_Teaching;
            moduleInfo.PortalUrlPrefix = "ClientApi/";
            moduleInfo.AppIp = "TeachingAppIp";
            moduleInfo.AppPort = "TeachingAppPort";
            moduleInfo.AppAddress = "TeachingAppAddress";
            modules.Add(moduleInfo);

            moduleInfo =new ModuleInfo();
            // The DRM entry sets no AppIp, AppPort or AppAddress, so those keep ModuleInfo's
            // defaults.
            moduleInfo.ID = EnumUtils.EnumToString(MouleIdEnum.DrmCenter);
            moduleInfo.Name = "drm";
            moduleInfo.Title = "DRM加解密";
            moduleInfo.PortalUrlKey = CurrentContext.Value.RunType == RunType.ExtranetOnline ? ConfigKeyEnum.DrmPortal_WAN : ConfigKeyEnum.DrmPortal;
            moduleInfo.PortalUrlPrefix = "";
            modules.Add(moduleInfo);

            moduleInfo =new ModuleInfo();
            moduleInfo.ID = EnumUtils.EnumToString(MouleIdEnum.PrepareCenter);
            moduleInfo.Name = "PrepareCenter";
            moduleInfo.Title = "备课中心";
            moduleInfo.PortalUrlKey = CurrentContext.Value.RunType == RunType.ExtranetOnline ? ConfigKeyEnum.WanPortalUrl_Teaching: ConfigKeyEnum.LanPortalUrl_Teaching;
            moduleInfo.PortalUrlPrefix = "ClientApi/";
            moduleInfo.AppIp = "PrepareAppIp";
            moduleInfo.AppPort = "PrepareAppPort";
            moduleInfo.AppAddress = "PrepareAppAddress";
            modules.Add(moduleInfo);

            moduleInfo = new ModuleInfo();
            moduleInfo.ID = EnumUtils.EnumToString(MouleIdEnum.ResourceCenter);
            moduleInfo.Name = "ResourceCenter";
            moduleInfo.Title = "资源中心";
            moduleInfo.PortalUrlKey = CurrentContext.Value.RunType == RunType.ExtranetOnline ? ConfigKeyEnum.WanPortalUrl_ResService : ConfigKeyEnum.LanPortalUrl_ResService;
            moduleInfo.PortalUrlPrefix = "rescloud/interface/";
            moduleInfo.AppIp = "PrepareAppIp";
            moduleInfo.AppPort = "PrepareAppPort";
            moduleInfo.AppAddress = "PrepareAppAddress";
            modules.Add(moduleInfo);

            return modules;
        }
        private static ModuleInfo GetModuleById(string id)
        {
            // Ids are compared exactly, case included; FirstOrDefault gives null when nothing
            // matches.
            return GetAllModules().FirstOrDefault(m => id == m.ID);
        }
        public static ModuleInfo GetModuleByName(string name)
        {
            // Names are compared after lower-casing both sides, so "questioncenter" finds
            // QuestionCenter. A null name throws because the list is never empty.
            // PortalUriHelper.GetPortalUrl passes ModuleEnum member names here, so those names
            // must match module names apart from case.
            return GetAllModules().FirstOrDefault(m => name.ToLower() == m.Name.ToLower());
        }
        //当前系统模块
        public static ModuleInfo CurrentModule
        {
            get
            {
                // Nothing is cached: ModuleId is read and looked up on every access, and
                // _currentModule is simply overwritten with the result.
                AppSettingsReader reader=new AppSettingsReader();
                object moduleIdFromConfig = reader.GetValue("ModuleId", typeof(String));
                if (moduleIdFromConfig == null)
                {
                    //暂时直接抛出异常
                    throw new Exception("无法获取当前系统模块Id,请检查 app.config 是否存在节点<add key='ModuleId' value='xxxxxxx' />!");
                }
                // The configured value must equal a module ID string exactly. An unknown id gives
                // null and the localized error below.
                _currentModule = GetModuleById(moduleIdFromConfig.ToString());
                if (_currentModule == null)
                {
                    throw new Exception(LanguageFactory.LanguageKeys.BusinessFramework_CanNotGetConfigInfoOfCurrSys);
                }
                return _currentModule;
            }
        }
    }
}
