/*
 * Shows one enlarged student projection in the teach center by driving a single VideoShow control
 * through messenger messages. The constructor subscribes to the data-init and shut-down-one
 * messages, while the set-name subscription is held only from Loaded to Unloaded. Each handler
 * accepts only the ProjectionPanel.DefaultMaxProjection screen slot and marshals its work onto the
 * UI dispatcher before touching VideoShow. Loaded and Unloaded also broadcast the view's loaded
 * state, and Unloaded ends any projection still running.
 */
#pragma warning disable 1591

namespace RalmeNix.Projection.View {
    using RalmeNix.UIResources.Controls;
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    
    
    /// <summary>
    /// SingleProjectionView
    /// </summary>
    [global::AddinService.Attributes.Resource.ResourceContractAttribute(TypeHot=AddinService.Enum.Resource.HotType.SingleProjection, UsageEnvironment=AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter, ShowType=AddinService.Enum.Resource.ResourceShowType.AlwaysShow)]
    public partial class SingleProjectionView : System.Windows.Controls.UserControl, AddinService.Interface.Resource.Panel.IResourceView, AddinService.Interface.Resource.Other.IWinFormHostable, AddinService.Interface.Resource.Other.IResourcePart, System.IDisposable {
        
        /// <summary>
        /// SingleProjectionView
        /// </summary>
        public SingleProjectionView() {
            this.InitializeComponent();
            //投影初始化
            var messanger = RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Registered with this control as owner, so UnRegister can later remove the
            // subscription by message and owner.
            messanger.Register<RalmeNix.Projection.Model.DataInitModel>(AddinService.Message.ProjectionMsg.MSG_PROJECTION_DATA_INIT, OnDataInit, this);
            messanger.Register<RalmeNix.Projection.Model.DataSession>(AddinService.Message.ProjectionMsg.MSG_PROJECTION_SHUTDOWN_ONE, ShutdownSession, this);
        }
        
        /// <summary>
        /// Removes only the data-init subscription owned by this control.
        /// </summary>
        public void Dispose() {
            RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(AddinService.Message.ProjectionMsg.MSG_PROJECTION_DATA_INIT, this);
        }
        
        public bool IsWinFormHostable() {
            return false;
        }
        
        public void SetViewModel(object viewModel) {
        }
        
        public System.Windows.Controls.UserControl GetUIObject() {
            return this;
        }
        
        private void SingleProjectionView_OnLoaded(object sender, System.Windows.RoutedEventArgs e) {
            var messager = RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Unregistering first keeps a second Loaded from attaching two set-name handlers.
            // ReaLoad then puts VideoShow back into Loading, which restarts its failure timer.
            messager.UnRegister(AddinService.Message.ProjectionMsg.MSG_PROJECTION_SET_NAME, this);
            messager.Register<RalmeNix.Projection.Model.UserInfo>(AddinService.Message.ProjectionMsg.MSG_PROJECTION_SET_NAME, RefreshUserInfo, this);
            VideoShow.ReaLoad();
            messager.NotifyColleagues(AddinService.Message.ProjectionMsg.MSG_PROJECTION_VIEW_LOADED_CHANGED, RalmeNix.Projection.Enum.ViewLoadedStateEnum.Loaded);
        }
        
        private void SingleProjectionView_OnUnloaded(object sender, System.Windows.RoutedEventArgs e) {
            var factory = RalmeNix.Core.CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.Projection.IProjectionServiceFactory>();
            if (factory == null) {
                return;            
            }
            // Both the factory and the concrete ProjectionService must be present. If either is
            // missing, the handler returns before unregistering set-name or sending the Unloaded
            // notice.
            var projectionService = factory.GetProjectionService() as RalmeNix.Projection.Service.ProjectionService;
            if (projectionService == null) {
                return;            
            }
            //友好退图，有则退，没有则忽略
            var messanger = RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messanger.UnRegister(AddinService.Message.ProjectionMsg.MSG_PROJECTION_SET_NAME, this);
            projectionService.EndNoSubmitProjection();
            messanger.NotifyColleagues(AddinService.Message.ProjectionMsg.MSG_PROJECTION_VIEW_LOADED_CHANGED, RalmeNix.Projection.Enum.ViewLoadedStateEnum.Unloaded);
        }
        
        private void OnDataInit(RalmeNix.Projection.Model.DataInitModel model)
        {
            //最大化
            MelroRex.LaunchUtils.DispatcherUtils.Invoke(delegate {
                if(model.Position != RalmeNix.Projection.View.ProjectionPanel.DefaultMaxProjection){
                    //不是指定窗口
                    return;
                }
                // VideoShow disposes any different session it was holding and routes this
                // session's frames to its render callback. The index passed is the same slot
                // value, cast to int.
                VideoShow.InitDataSession(model.Session, (int)RalmeNix.Projection.View.ProjectionPanel.DefaultMaxProjection);
            });
        }
        
        private void ShutdownSession(RalmeNix.Projection.Model.DataSession session)
        {
            MelroRex.LaunchUtils.DispatcherUtils.Invoke(delegate {
                // object.Equals compares the message's session with the one VideoShow currently
                // holds, so a shutdown for another session leaves the display alone.
                if (object.Equals(VideoShow.Session , session)){
                    VideoShow.Clear();
                }
            });
        }
        
        private void RefreshUserInfo(RalmeNix.Projection.Model.UserInfo user)
        {
            int position;
            // A ScreenPosition that does not parse as an integer, or that names another slot, is
            // dropped. For a match, SetUserName clears the previous session and starts Loading for
            // the new user.
            if(int.TryParse(user.ScreenPosition, out position)){
                if (position == RalmeNix.Projection.View.ProjectionPanel.DefaultMaxProjection) {
                    MelroRex.LaunchUtils.DispatcherUtils.Invoke(delegate {
                        VideoShow.SetUserName(user.UserName, user.UserId, user.ScreenPosition);
                    });
                }
            }
        }
    }
}

#pragma warning restore 1591
