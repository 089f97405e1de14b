using System;
using AddinService.Model.SystemConfig;
using AddinService.Interface.Context;

namespace AddinService.Interface.BusinessCommon
{
    /// <summary>
    /// 功能参数设置
    /// </summary>
    public interface IFunctionConfigService
    {
        /// <summary>
        /// 获取系统配置信息
        /// </summary>
        /// <returns>系统配置信息</returns>
        SystemConfigModel GetSystemConfig();
        /// <summary>
        /// 设置系统配置信息
        /// </summary>
        /// <param name="systemConfig"> 系统配置信息</param>
        void SetSystemConfig(SystemConfigModel systemConfig);
        /// <summary>
        /// 获取系统配置信息缓存
        /// </summary>
        /// <returns>系统配置信息</returns>
        SystemConfigModel GetSystemConfigCache();
        /// <summary>
        /// 设置系统配置信息缓存
        /// </summary>
        /// <param name="systemConfigCache">系统配置信息缓存</param>
        void SetSystemConfigCache(SystemConfigModel systemConfigCache);
        /// <summary>
        /// 查询本地数据库的功能配置表的数据
        /// </summary>
        /// <returns>功能配置表Jason字符串</returns>
        String QueryFunctionConfig();
        /// <summary>
        /// 插入功能配置表数据
        /// </summary>
        /// <returns></returns>
        bool InsertFunctionConfig(SystemConfigModel systemConfig);
    }
}
