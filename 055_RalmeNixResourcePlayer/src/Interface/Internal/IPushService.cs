using System.Windows;
using AddinService.Model.Resource;

namespace RalmeNix.ResourcePlayer.Interface.Internal
{
    /// <summary>
    /// 推送操作接口
    /// </summary>
    public interface IPushService
    {
        /// <summary>
        /// 推送
        /// <param name="resourceInfo">资源信息</param>
        /// <param name="needGroup">是否需要组装窗口</param>
        /// </summary>
        void Push(ResourceInfo resourceInfo, bool needGroup);

        /// <summary>
        /// 可见性
        /// </summary>
        Visibility Visibility { get; set; }
    }
}
