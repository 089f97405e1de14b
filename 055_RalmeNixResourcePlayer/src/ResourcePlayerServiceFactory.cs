/*
 * Hands out resource player services, using the prepare implementation when the environment is
 * PrepareCenter and the teach implementation for every other value. Each GetResourceLoader
 * overload and GetJustFileLoader passes its arguments on to the chosen constructor.
 * GetJustFileLoader differs in two ways: it leaves out canAutoOpen in prepare and passes true
 * instead of false to the teach service. A static derive-class storage is filled from the core's
 * manifest meta list when the first factory is built, and every later factory shares it. Push,
 * window manager and font-size services are created fresh on each call.
 */
using AddinService.Interface.ResourcePlayer;
using RalmeNix.Core.Interface.Addin;
using AddinService.Interface.ResourcePlayer.Service;
using RalmeNix.ResourcePlayer.Component;
using AddinService.Model.ResourcePlayer;
using System.Windows.Controls;
using AddinService.Enum.ResourceCenter;
using RalmeNix.ResourcePlayer.Services;
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceFlow;
using AddinService.Model.Resource;
using RalmeNix.Core;
using RalmeNix.ResourcePlayer.Services.Internal;

namespace RalmeNix.ResourcePlayer
{
   internal class ResourcePlayerServiceFactory : IResourcePlayerServiceFactory
   {
       /// <summary>
       /// Static, so the manifest data read in the constructor is shared by all factory instances,
       /// however many the registered lambda creates; it stays null until the first constructor
       /// runs.
       /// </summary>
       private static ResourceDeriveClassStorage _resourceDeriveClassStorage;

       public ResourcePlayerServiceFactory()
       {
           if (_resourceDeriveClassStorage == null)
           {
               _resourceDeriveClassStorage = new ResourceDeriveClassStorage();
               // Read is called on the type with the core's manifest meta list, so the data is
               // loaded into shared static storage rather than through the new instance.
               ResourceDeriveClassStorage.Read(CoreFactory.GetInstance().ManifestMetaProvide().GetManifestMetaList());
           }
       }

       public IResourcePlayerService GetResourceLoader(ResourceMetaType resourceMetaType, object reserve = null)
       {
           // Here the environment comes from the meta type itself rather than from a separate
           // argument; any value other than PrepareCenter goes to teach.
           if (resourceMetaType.UageEnvironment == ResourceEnvironment.PrepareCenter)
           {
               return new ResourcePlayerPrepareService(resourceMetaType, reserve);
           }
           return new ResourcePlayerTeachService(resourceMetaType, reserve);
       }

       /// <summary>
       /// 获取播放器，用于没有播放器元数据的情况下播放资源使用，通过播放器，可以加载这些资源。
       /// </summary>
       /// <param name="userControl">用户控件，除了文档ActiveX控件，其余的都可以使用</param>
       /// <param name="uageEnvironment">播放位置不是此参数，此参数是为了和窗口模式相区分</param>
       /// <param name="title">标题，窗口式使用</param>
       /// <param name="reserve">保留字</param>
       /// <param name="hasWinformhost">ActiveX存在的容器不是WPF控件，而是Winform其他系统自建的控件，此参数为true</param>
       /// <param name="resourceCenterJoint">资源名称，在设置了<paramref name="hasWinformhost"/>为true时有效</param>
       /// <returns></returns>
       public IResourcePlayerService GetResourceLoader(UserControl userControl, ResourceEnvironment uageEnvironment, string title = null, object reserve = null, bool hasWinformhost = false, ResourceCenterJoint resourceCenterJoint = ResourceCenterJoint.None)
       {
           if (uageEnvironment == ResourceEnvironment.PrepareCenter)
           {
               return new ResourcePlayerPrepareService(userControl, title, reserve, hasWinformhost, resourceCenterJoint);
           }
           // The teach service is not given hasWinformhost or resourceCenterJoint, so those two
           // arguments only matter in prepare.
           return new ResourcePlayerTeachService(userControl, uageEnvironment, title, reserve);
       }

       /// <summary>
       /// 通过播放器，可以加载资源，包括加载模型播放器和一些默认的播放器（预览需求均不能直接修改模型或者只能通过视图修改模型的资源），
       /// 如：文件夹、视频等，该播放方式能自动匹配播放器模型和界面，该播放器是预览需求的最常用的资源的用法
       /// 若是资源没有播法的模型和界面的需求，请使用<see cref="GetResourceLoader(UserControl, ResourceEnvironment, string, object, bool, ResourceCenterJoint)"/>加载
       /// </summary>
       /// <param name="resource">资源，包括多种类型，第三方资源('RemoteResourceInfo01')，资源信息(RalmeNix.JsonModel.ResourceOperate.getResourceList.resource)，基础模型(ResourceBaseModel)，资源编目(ResourcePath)</param>
       /// <param name="uageEnvironment">使用环境，确定加载的播放器</param>
       /// <param name="resourceShowType">资源显示类型，如：窗口式、面板式</param>
       /// <param name="reserve">保留字</param>
       /// <param name="resourceFlowEnum">资源控制枚举，如：自动打开、编辑、拖动、关闭</param>
       /// <returns></returns>
       public IResourcePlayerService GetResourceLoader(object resource, ResourceEnvironment uageEnvironment, ResourceShowType resourceShowType = ResourceShowType.Window, object reserve = null, ResourceFlowEnum resourceFlowEnum = ResourceFlowEnum.canAutoOpen | ResourceFlowEnum.canEdit | ResourceFlowEnum.canDrag | ResourceFlowEnum.canClose)
       {
           // The default flags allow auto-open, edit, drag and close, but only the prepare service
           // receives them; the teach service gets false as its last argument, while
           // GetJustFileLoader passes true.
           if (uageEnvironment == ResourceEnvironment.PrepareCenter)
           {
               return new ResourcePlayerPrepareService(resource, uageEnvironment, resourceShowType, reserve, resourceFlowEnum);
           }
           return new ResourcePlayerTeachService(resource, uageEnvironment, resourceShowType, reserve, false);
       }

       /// <summary>
       /// 通过播放器，可以加载资源，加载的资源直接展示文件内容，不会选择对应的播放器，但是为了兼容一些资源的特性，这里支持转码模式打开本地内容
       /// </summary>
       /// <param name="resource">以url查找本地，url固定磁盘‘A:$content’,通过url查找本地格式资源</param>
       /// <param name="uageEnvironment">使用环境，确定加载的播放器</param>
       /// <param name="resourceShowType">资源显示类型，如：窗口式、面板式</param>
       /// <param name="reserve">保留字</param>
       public IResourcePlayerService GetJustFileLoader(object resource, ResourceEnvironment uageEnvironment, ResourceShowType resourceShowType = ResourceShowType.Window, object reserve = null)
       {
           if (uageEnvironment == ResourceEnvironment.PrepareCenter)
           {
               // These are the GetResourceLoader default flags minus canAutoOpen, so a just-file
               // prepare player is never given the auto-open flag.
               ResourceFlowEnum resourceFlowEnum = ResourceFlowEnum.canEdit | ResourceFlowEnum.canDrag | ResourceFlowEnum.canClose;
               return new ResourcePlayerPrepareService(resource, uageEnvironment, resourceShowType, reserve, resourceFlowEnum);
           }
           // Passing true is the only difference from the teach branch of the object-based
           // GetResourceLoader, which passes false.
           return new ResourcePlayerTeachService(resource, uageEnvironment, resourceShowType, reserve, true);
       }

       /// <summary>
       /// Each call returns a new push service, and the factory keeps no reference to it.
       /// </summary>
       public IResourcePushService GetResourcePushService()
       {
           return new ResourcePushService();
       }

       public IResourceWindowMangerService GetWindowMangerService()
       {
           return new ResourceWindowMangerService();
       }

       /// <summary>
       /// The resource info is handed to a new service on every call, so each caller gets its own
       /// instance.
       /// </summary>
       public IFontSizeChangeService GetFontSizeChangeService(ResourceInfo resourceInfo)
       {
           return new FontSizeChangeService(resourceInfo);
       }
   }
}
