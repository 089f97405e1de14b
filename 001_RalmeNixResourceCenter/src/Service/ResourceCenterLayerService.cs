/*
 * Manages the stack of float panel services that share the single ResourceCenterPanel, with the
 * top entry being the one that shows it. AddNewService stores the current tab in the outgoing top
 * service, detaches the panel, moves the new service to the top and subscribes to its close event.
 * When that event fires, CloseWindow pops the top, gives the panel to the next service, restores
 * that service's scene into the shared context and sends the scene messages. HideWindow and
 * ShowWindow only pop and push entries, without touching the panel or the event subscription.
 */
using System.Collections.Generic;
using System.Linq;
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourceCenter;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.ResourceCenter.View;
using AddinService.Message;
using RalmeNix.ResourceCenter.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.ResourceCenter.Service
{
    public class ResourceCenterLayerService
    {
        /// <summary>
        /// Created on first read of Instance; the constructor is private, so all callers share this
        /// one stack.
        /// </summary>
        private static ResourceCenterLayerService _instance; 
        public static ResourceCenterLayerService Instance
        {
            get { return _instance ?? (_instance = new ResourceCenterLayerService()); }
        }

        /// <summary>
        /// The top entry is the active float service; CurrentFloatService returns it, or null when
        /// the stack is empty.
        /// </summary>
        private readonly Stack<IResourceFloatPanelService> _floatServiceList = new Stack<IResourceFloatPanelService>();

        private ResourceCenterLayerService()
        {
            
        }

        /// <summary>
        /// 当前使用的浮动服务
        /// </summary>
        public IResourceFloatPanelService CurrentFloatService
        {
            get
            {
                if (_floatServiceList.Count>0)
                {
                    return _floatServiceList.Peek();
                }

                return null;
            }
        }

        /// <summary>
        /// 移除相等的服务
        /// </summary>
        /// <param name="service"></param>
        private void RemoveSameServie(IResourceFloatPanelService service)
        {
            // Matches by reference identity, so a distinct object that compares equal is not
            // removed.
            if (_floatServiceList.Any(floatService => ReferenceEquals(floatService, service)))
            {
                // Pops into a temporary stack until the service is found, drops it, then pushes
                // the popped entries back. Example: with A on top of B on top of C, removing B
                // pops A, pops and drops B, then pushes A back, leaving A on C with the order
                // kept.
                var tmpStack = new Stack<IResourceFloatPanelService>();

                while (_floatServiceList.Count > 0)
                {
                    var useableService = _floatServiceList.Pop();

                    if (ReferenceEquals(useableService,service))
                    {
                        // Unsubscribing here keeps the handler attached only once, because
                        // AddNewService subscribes again after pushing the service.
                        service.CloseResourcePanel -= CloseWindow;
                        break;
                        
                    }

                    tmpStack.Push(useableService);
                }

                while (tmpStack.Count > 0)
                {
                    var useableService = tmpStack.Pop();
                    _floatServiceList.Push(useableService);
                }
            }
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        private bool CloseWindow(object sender)
        {
            // The event sender is the closing float service, and its handler is detached so a
            // later close cannot run this method for it again.
            var closingPanel = (IResourceFloatPanelService)sender;
            closingPanel.CloseResourcePanel -= CloseWindow;

            // Detaches the shared panel from its current host so that another service can host it.
            if (ResourceCenterPanel.Instance.Parent != null)
            {
                var parent = ResourceCenterPanel.Instance.Parent as ContentControl;
                if (parent != null)
                {
                    parent.ClearValue(ContentControl.ContentProperty);
                    parent.Content = null;
                }
            }
            // Pops whatever entry is on top, without looking up the sender; the entry below, if
            // any, becomes the active service.
            _floatServiceList.Pop();
            var service = _floatServiceList.Count == 0 ? null : _floatServiceList.Peek();
            var messager = CoreFactory.GetInstance().GetMessangerService();
            messager.GetMessanger().NotifyColleagues(SystemMsg.MSG_RESOURCESCENE_CLOSE); 
            // With no service left the panel is cleared and false is returned; true means another
            // service took the panel over.
            if (service == null)
            {
                ResourceCenterPanel.Instance.Clear();
                return false;
            }

            // The next service gets the panel back, and its stored scene and last tab go into the
            // shared context before the queries and tab settings are refreshed for that scene.
            service.SetPanel(ResourceCenterPanel.Instance);
            ContextService.AddInDataCtx.ResourceCenterJoint = service.ResourceCenterJoint;
            ContextService.AddInDataCtx.LastUseFirstTableItem = service.LastUseFirstTableItem;
            ResourceSceneChangeBiz.AgainQuery(ContextService.AddInDataCtx.ResourceCenterJoint);
            ResourceSceneChangeBiz.UpdateTabPageSet(ContextService.AddInDataCtx.ResourceCenterJoint);
            
            messager.GetMessanger().NotifyColleagues(SystemMsg.MSG_RESOURCESCENE_CHANGE);
            
             
            return true;
        }

        /// <summary>
        /// 移去Panel
        /// </summary>
        private void RemovePanel()
        {
            // Unlike CloseWindow, this only sets the host's Content to null and leaves the
            // service's close handler attached.
            if (ResourceCenterPanel.Instance.Parent != null)
            {                 
                var parent = ResourceCenterPanel.Instance.Parent as ContentControl;
                if (parent != null)
                {
                    parent.Content = null; 
                }
            }
        }

        /// <summary>
        /// 添加新服务到堆栈
        /// </summary>
        /// <param name="service"></param>
        public void AddNewService(IResourceFloatPanelService service)
        {
            // The outgoing top service stores the current tab before the panel is detached, so
            // CloseWindow can restore it later.
            var useableService = _floatServiceList.Count == 0 ? null : _floatServiceList.Peek();

            if (useableService != null)
            {
                useableService.LastUseFirstTableItem=ContextService.AddInDataCtx.LastUseFirstTableItem;
                RemovePanel();
            }
            
            // Removing any earlier entry first means the service is on the stack once and moves to
            // the top instead of being duplicated.
            RemoveSameServie(service);
            _floatServiceList.Push(service);
            service.CloseResourcePanel += CloseWindow;
        }
        
        /// <summary>
        /// Pops only when the service is the current top; otherwise the stack is left unchanged and
        /// the close handler stays attached.
        /// </summary>
        public void HideWindow(IResourceFloatPanelService service)
        {
            if (ReferenceEquals(CurrentFloatService, service))
            {
                _floatServiceList.Pop();
            }
        }

        /// <summary>
        /// Pushes without removing an earlier entry or subscribing to the close event, so the
        /// service can appear twice if it is already on the stack.
        /// </summary>
        public void ShowWindow(IResourceFloatPanelService service)
        {
            _floatServiceList.Push(service);
        }
    }
}
