/*
 * Exposes the hyperlink-resource control through IResourceOnlineService.
 */
using AddinService.Interface.ResourceOnline;
using RalmeNix.ResourceOnline.Control;
using RalmeNix.ResourceOnline.ViewModel;
using System.Windows;

namespace RalmeNix.ResourceOnline.Service
{
    /// <summary>
    /// 资源在线服务。
    /// </summary>
    public class ResourceOnlineService:IResourceOnlineService
    {
        /// <summary>
        /// 获取超链接资源控件。
        /// </summary>
        public IHyperlinkResource GetHyperlinkResource()
        {
            // Each call returns a new control with its own view model, so callers own its
            // disposal.
            return new NewWebResCtrl();
        }
    }
}
