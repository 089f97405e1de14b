/*
 * Factory for resource players. The three GetResourceLoader overloads build one from a raw
 * resource, a ResourceMetaType or a ready UserControl. GetJustFileLoader takes the first
 * overload's inputs without the flow choice. The factory also hands out push, window-manager and
 * font-size services.
 */
using System.Windows.Controls;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceCenter;
using AddinService.Enum.ResourceFlow;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.ResourcePlayer.Service;
using AddinService.Model.Resource;
using AddinService.Model.ResourcePlayer;
using RalmeNix.Core.Interface.Addin;
using System.Windows;

namespace AddinService.Interface.ResourcePlayer
{
    public interface IResourcePlayerServiceFactory : IServiceFactoryBase
    {
        /// <summary>
        /// Unless told otherwise, the player uses the Edit show type, a null reserve and
        /// ResourceFlowEnum.All.
        /// </summary>
        IResourcePlayerService GetResourceLoader(object resource, ResourceEnvironment uageEnvironment, ResourceShowType resourceShowType = ResourceShowType.Edit, object reserve = null, ResourceFlowEnum resourceFlowEnum = ResourceFlowEnum.All);
        IResourcePlayerService GetResourceLoader(ResourceMetaType resourceMetaType, object reserve = null);
        /// <summary>
        /// hasWinformHost defaults to false and resourceCenterJoint to None, so a plain WPF
        /// UserControl needs only the first two arguments.
        /// </summary>
        IResourcePlayerService GetResourceLoader(UserControl userControl, ResourceEnvironment uageEnvironment, string title = null, object reserve = null, bool hasWinformHost = false, ResourceCenterJoint resourceCenterJoint = ResourceCenterJoint.None);
        IResourcePlayerService GetJustFileLoader(object resource, ResourceEnvironment uageEnvironment, ResourceShowType resourceShowType = ResourceShowType.Edit, object reserve = null);
        IResourcePushService GetResourcePushService();
        IResourceWindowMangerService GetWindowMangerService();
        IFontSizeChangeService GetFontSizeChangeService(ResourceInfo resourceInfo);
    }
}
