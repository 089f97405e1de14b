/*
 * Float panel contract: it holds a status, a parent window and a resource-center joint, takes a
 * UserControl as content, and raises CloseResourcePanel when it closes.
 */
using AddinService.EventHandler.Resource;
using AddinService.Enum.ResourceCenter;
using System.Windows;
using System.Windows.Controls;

namespace AddinService.Interface.ResourceCenter
{
    public interface IResourceFloatPanelService
    {
        ResourcePanelStatus PanelStatus { get; set; }
        void SetPanel(UserControl control);
        Window ParentWindow { get; set; }
        event CloseEventHandler CloseResourcePanel;
        bool DisplayCloseButton { get; }
        ResourceCenterJoint ResourceCenterJoint { get; set; }

        string LastUseFirstTableItem { get; set; }
    }

    /// <summary>
    /// Values start at 1, so default(ResourcePanelStatus), which is 0, matches no named status.
    /// </summary>
    public enum ResourcePanelStatus
    {
        Normal = 1, //正常状态,如同任何窗口一样在屏幕中显示
        Float = 2, //浮动状态,相当于Normal状态上加了一层置顶动作
        Minimized = 3, //最小化状态,资源中心隐藏,浮动按钮显示
        Hidden = 4 //隐藏状态,用于第一次资源中心使用测结束
    }
}
