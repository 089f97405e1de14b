using AddinService.Interface.ResourcePlayer.Service;

namespace RalmeNix.ResourcePlayer.Services.Internal
{
    /// <summary>
    /// 备课资源窗口管理：主窗口最小化时收起所有资源窗口，恢复时按原状态显示，
    /// 并给出顶层资源窗口的位置（窗口都在备课播放服务的窗口栈中）。
    /// </summary>
    internal class ResourceWindowMangerService : IResourceWindowMangerService
    {
        public void ShowAll()
        {
            ResourcePlayerPrepareService.WindowStorage.AllWinVisible();
        }

        public void HideAll()
        {
            ResourcePlayerPrepareService.WindowStorage.HideAllCollapsed();
        }

        public bool GetTopWindowPosition(out double left, out double top)
        {
            return ResourcePlayerPrepareService.WindowStorage.GetTopWindowPosition(out left, out top);
        }
    }
}
