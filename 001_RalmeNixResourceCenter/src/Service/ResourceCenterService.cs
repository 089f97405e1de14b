/*
 * Implements IResourceCenterService as the entry point other add-ins use to show the resource
 * center and to check drag targets. Scene calls write the chosen joint into the shared context
 * from ContextService, rerun the scene query and tab setup, and hand the single
 * ResourceCenterPanel to a float service through ResourceCenterLayerService, followed by a scene
 * change message. CanDragResource matches a window against either the current float service or an
 * externally set panel, depending on the static IsAcrossRef flag. The class also keeps weakly held
 * host controls and forwards calls to turn the global mouse hook on and off.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using AddinService;
using AddinService.Enum.ResourceCenter;
using AddinService.Interface.ResourceCenter;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.ResourceCenter.Public;

using RalmeNix.ResourceCenter.View;
using AddinService.Message;
using RalmeNix.ResourceCenter.ViewModel;
using MelroRex.LaunchUtils;
using System.Windows.Interop;


namespace RalmeNix.ResourceCenter.Service
{
    public class ResourceCenterService : IResourceCenterService
    {
        /// <summary>
        /// Static, so every instance shares it; SetIsCrossRef sets it, and it chooses which panel
        /// CanDragResource compares against.
        /// </summary>
        public static bool IsAcrossRef;
        /// <summary>
        /// 外部引用
        /// </summary>
        private static WeakReferencePlus<IResourceFloatPanelService> _needRefWin;
        public IResourceFloatPanelService NeedRefWin
        {
            // The weak reference lets the referenced panel be collected; the getter then returns
            // null, which CanDragResource treats as no target. It also returns null before
            // SetNeedRefWin has been called.
            get { return _needRefWin == null ? null : _needRefWin.Target; }
            // Each assignment wraps the value in a new weak reference, replacing the one held
            // before.
            set { _needRefWin = new WeakReferencePlus<IResourceFloatPanelService>(value); }
        }
        #region 主要接口
        /// <summary>
        /// GetResourceSearchView
        /// </summary>
        /// <param name="resourceCenterJoint"></param>
        /// <returns></returns>
        public UserControl GetResourceSearchView(ResourceCenterJoint resourceCenterJoint, AddinService.Model.ResourceCenter.ChapterInfo currentChapterInfo = null)
        {
            // The lock object is an instance field, so only calls on the same service instance
            // wait for each other.
            lock (_lockObject)//多线程执行，一次只允许一个调用
            {
                //激活资源中心
                ContextService.AddInDataCtx.ResourceCenterJoint = resourceCenterJoint;
                ContextService.AddInDataCtx.CurrentChapterInfo = currentChapterInfo;
                // Requerying before updating the tab set follows the same order used in
                // ChangeCurrentScene and CloseWindow.
                ResourceSceneChangeBiz.AgainQuery(ContextService.AddInDataCtx.ResourceCenterJoint);
                ResourceSceneChangeBiz.UpdateTabPageSet(ContextService.AddInDataCtx.ResourceCenterJoint);
                // Every call returns the same singleton panel, now set up for the new scene.
                return ResourceCenterPanel.Instance;
            }
        }

        /// <summary>
        /// 改变当前场景
        /// </summary>
        /// <param name="resourceCenterJoint"></param>
        /// <param name="service"></param>
        public void ChangeCurrentScene(ResourceCenterJoint resourceCenterJoint,
            IResourceFloatPanelService service = null)
        {
            // Without an explicit service the current top of the layer stack is used, which is
            // null when no float panel is open.
            if (service == null)
            {
                service = ResourceCenterLayerService.Instance.CurrentFloatService;
            }

            ContextService.AddInDataCtx.ResourceCenterJoint = resourceCenterJoint;
            ResourceSceneChangeBiz.AgainQuery(ContextService.AddInDataCtx.ResourceCenterJoint);
            ResourceSceneChangeBiz.UpdateTabPageSet(ContextService.AddInDataCtx.ResourceCenterJoint);
            // When there is no service at all, only the shared context and queries are updated,
            // and no message is sent.
            if (service != null)
            {
                service.ResourceCenterJoint = resourceCenterJoint;
                // Adding the service first detaches the panel from the previous top, so SetPanel
                // below can place it in the new host.
                ResourceCenterLayerService.Instance.AddNewService(service);
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                    SystemMsg.MSG_RESOURCESCENE_CHANGE);

                service.SetPanel(ResourceCenterPanel.Instance);
            }
        }

        /// <summary>
        /// 发送上传按钮回复消息
        /// </summary>
        /// <param name="isClose"></param>
        /// <returns></returns>
        public bool SendRestoreMessage(bool isClose = false)
        {
            IMessangerService iMsgr = CoreFactory.GetInstance().GetMessangerService(); 
            try
            {
                // The notification is queued on the dispatcher, so the catch covers only the
                // scheduling; true means the message was queued, not that it was handled.
                DispatcherUtils.BeginInvoke(() =>
                    {
                        iMsgr.GetMessanger().NotifyColleagues(SystemMsg.MSG_RESTOREUPLOADBTN, isClose);
                    });
                return true;
            }
            catch (Exception e)
            {
                Log.Write(Log.LogType.Error, e.StackTrace, "无法还原上传按钮", "");
                return false;
            }
        }

        /// <summary>
        /// 获取当前浮动窗口
        /// </summary>
        /// <returns></returns>
        public IResourceFloatPanelService GetCurrentResourceCenter()
        {
            return ResourceCenterLayerService.Instance.CurrentFloatService; 
        }

        /// <summary>
        /// 判断窗口是否允许引用
        /// </summary>
        /// <param name="window"></param>
        /// <returns></returns>
        public bool CanDragResource(Window window)
        {
            // In normal mode only the parent window of the current float service accepts a drag;
            // in cross mode the panel set through SetNeedRefWin is used instead.
            if (!IsAcrossRef)
            {
                IResourceFloatPanelService service = this.GetCurrentResourceCenter();
                // On a match the reference message is sent before true is returned, so listeners
                // can prepare for the drop.
                if (service != null && Equals(window, service.ParentWindow))
                {
                    //发送一条消息，告诉资源中心开始进入等待拖拽状态
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                        SystemMsg.MSG_REFERENCE);
                    return true;
                }
                return false;
            }
            else
            {
                // Null when SetNeedRefWin was never called or the referenced panel has been
                // collected.
                if (NeedRefWin == null)
                {
                    return false;
                }
                else
                {
                    if (Equals(window, NeedRefWin.ParentWindow))
                    {
                        CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                            SystemMsg.MSG_REFERENCE);
                        return true;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// 外部设置引用
        /// </summary>
        /// <param name="win"></param>
        public void SetNeedRefWin(IResourceFloatPanelService win)
        {
            NeedRefWin = win;
        }

        /// <summary>
        /// 外部设置是否允许引用
        /// </summary>
        /// <param name="iscross"></param>
        public void SetIsCrossRef(bool iscross)
        {
            IsAcrossRef = iscross;
        }
        /// <summary>
        /// 获取资源中心当前场景的位置
        /// </summary>
        /// <param name="resourceCenterJoint"></param>
        /// <returns></returns>
        public LocationPosition GetLocationPosition(ResourceCenterJoint resourceCenterJoint)
        {
            return LocationPostionUtils.GetLocationPosition(resourceCenterJoint);
        }

        /// <summary>
        /// Static and shared by every instance; weak references let the hosted controls be
        /// collected while they are still listed.
        /// </summary>
        static readonly List<WeakReference> friendCtrlList = new List<WeakReference>();
        /// <summary>
        /// 设置绑定的父控件
        /// </summary>
        /// <param name="ctrl"></param>
        public void SetFriendWinformControlHost(FrameworkElement ctrl)
        {
            // Duplicates are found by reference against live targets, and entries whose targets
            // have been collected are never removed from the list.
            WeakReference weekRef = new WeakReference(ctrl);
            foreach (WeakReference weak in friendCtrlList)
            {
                if (weak.Target == ctrl)
                {
                    return;
                }
            }
            friendCtrlList.Add(weekRef);
        }
        /// <summary>
        /// Returns the live list itself, so callers see later additions and can change it.
        /// </summary>
        public List<WeakReference> GetFriendWinformControlHost()
        {
            return friendCtrlList;
        }
        public void SetHook()
        {
            // Both calls forward to MouseHook, so enabling and freeing the global mouse hook
            // depends on calling them in pairs.
            MouseHook.SetGlobalMouse();
        }
        public void FreeHook()
        {
            MouseHook.FreeGlobalMouse();
        }


        /// <summary>
        /// 取得本地资源浏览器视图
        /// </summary>
        /// <param name="service"></param>
        public void SetResourceContentPanel(IResourceFloatPanelService service)
        {
            // The service takes the scene already in the context and becomes the top entry, but
            // SetPanel is not called here, unlike in ChangeCurrentScene.
            service.ResourceCenterJoint = ContextService.AddInDataCtx.ResourceCenterJoint;
            ResourceCenterLayerService.Instance.AddNewService(service);
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_RESOURCESCENE_CHANGE);
        }

        /// <summary>
        /// Both calls forward to the layer service, which only pops or pushes the stack entry.
        /// </summary>
        public void HideWindow(IResourceFloatPanelService service)
        {
            ResourceCenterLayerService.Instance.HideWindow(service);
        }


        public void ShowWindow(IResourceFloatPanelService service)
        {
            ResourceCenterLayerService.Instance.ShowWindow(service);
        }
        #endregion
        /// <summary>
        /// Used by GetResourceSearchView to let one call at a time change the scene on this
        /// instance.
        /// </summary>
        readonly object _lockObject = new object();


        /// <summary>
        /// A new view is built on every call, unlike the singleton search panel.
        /// </summary>
        public UserControl GetUploadWorksView(bool isWorkLib, string catalogId)
        {
            return new InsertBatchResourceView(isWorkLib, catalogId);
        }
    }
}
