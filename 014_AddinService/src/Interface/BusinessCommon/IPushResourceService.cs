using AddinService.Enum.Business;
using AddinService.Model.SystemConfig;

namespace AddinService.Interface.BusinessCommon
{
    /// <summary>
    /// 资源推送服务
    /// </summary>
    public interface IPushResourceService
    {
        /// <summary>
        /// 资源推送文件限制大小（当前只支持Flash 文件大小128M）
        /// </summary>
        int PushResourceLimitedSize(string fileNameOrExt);
        /// <summary>
        /// 获取文档类资源的格式是否支持推送
        /// </summary>
        /// <param name="fileNameOrExt">文件的格式</param>
        /// <param name="size">大小</param>
        /// <returns></returns>
        PushSupport IsPadSupportFormat(string fileNameOrExt, long size);

        /// <summary>
        /// 获取文档类资源的格式是否支持推送
        /// </summary>
        /// <param name="fileNameOrExt">文件的格式</param>
        /// <returns>是否支持</returns>
        bool IsPadSupportFormat(string fileNameOrExt);
        
        /// <summary>
        /// 获取系统配置信息
        /// </summary>
        /// <returns>系统配置信息</returns>
        SystemConfigModel GetSystemConfig();
    }
}
