using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Enum;
using System.Collections.ObjectModel;
namespace RalmeNix.JsonModel.System
{
    /// <summary>
    /// 获取绿色软件返回
    /// </summary>
    [Portal(ProtalName = "getGreenSoftList", IsNeedCache = true, CacheType = CacheType.UserCache)]
    public class GetGreenSoftListResp : IRespBase
    {
        /// <summary>
        /// 应用信息列表
        /// </summary>
        public ObservableCollection<ApplicationInfo> applicationList { get; set; }
        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
    /// <summary>
    /// 应用信息
    /// </summary>
    public class ApplicationInfo
    {
        /// <summary>
        /// 应用ID
        /// </summary>
        public string appId { get; set; }
        /// <summary>
        /// 应用名称 
        /// </summary>
        public string applicationName { get; set; }
        /// <summary>
        /// 包名
        /// </summary>
        public string packageName { get; set; }
        /// <summary>
        /// 封面路径
        /// </summary>
        public string coverPatch { get; set; }
        /// <summary>
        /// 包路径
        /// </summary>
        public string packagePath { get; set; }
        /// <summary>
        /// 接口URL
        /// </summary>
        public string interfacesURL { get; set; }
        /// <summary>
        /// WEB URL  
        /// </summary>
        public string appServerURL { get; set; }
        /// <summary>
        /// 广域网应用访问WebUrl
        /// </summary>
        public string appServerURLWan { get; set; }
        /// <summary>
        /// 软件授权Key  
        /// </summary>
        public string sourceKey { get; set; }
        /// <summary>
        /// 应用版本
        /// </summary>
        public string appVersion { get; set; }
        /// <summary> 
        /// 软件类型  
        /// </summary>
        public string appType { get; set; }
        /// <summary> 
        /// 软件来源  
        /// </summary>
        public string source { get; set; }
    }
    /// <summary> 
    /// 学生软件列表
    /// </summary>
    public class StudentSoft
    {
        /// <summary>
        /// 应用名称 
        /// </summary>
        public string appName { get; set; }
        /// <summary>    
        /// 包名
        /// </summary>
        public string packageName { get; set; }
        /// <summary>
        /// 应用版本
        /// </summary>
        public string appVersion { get; set; }
        /// <summary>
        /// 学生PAD版本
        /// </summary>
        public string padVersion { get; set; }
    }
    /// <summary>
    /// 配置项列表
    /// </summary>
    public class ConfigModule
    {
        /// <summary>
        /// 配置项
        /// </summary>
        public string configKey { get; set; }
        /// <summary>
        /// 配置项值
        /// </summary>
        public string configValue { get; set; }
    }
}
