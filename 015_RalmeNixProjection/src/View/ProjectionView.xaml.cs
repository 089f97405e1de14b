/*
 * Hosts the projection feature as a resource panel in two places, the teach center and the prepare
 * environment, as its two contract attributes declare. The host hands over a view model through
 * SetViewModel. That view model becomes this control's data context, and its nested students view
 * model is passed to the embedded StudentsView. Active then picks which inner view the shared view
 * model shows. Finishing class goes through Dispose, which holds nothing to release here.
 */
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.Resource;
using AddinService.Attributes.Resource;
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
    /// ProjectionView
    /// </summary>
    [global::AddinService.Attributes.Resource.ResourceContractAttribute(TypeHot=AddinService.Enum.Resource.HotType.ProjectionView, UsageEnvironment=AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter, ShowType=AddinService.Enum.Resource.ResourceShowType.AlwaysShow)]
    [ResourceContract(TypeHot = HotType.ProjectionConfig, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Middle)]
    public partial class ProjectionView : System.Windows.Controls.UserControl, AddinService.Interface.Resource.Panel.IResourceView, AddinService.Interface.Resource.Other.IWinFormHostable, AddinService.Interface.Resource.Other.IResourcePart, System.IDisposable, AddinService.Interface.Projection.Service.IFinishClass, AddinService.Interface.Resource.Other.IActive {
        
        /// <summary>
        /// ProjectionView
        /// </summary>
        public ProjectionView() {
            this.InitializeComponent();
        }
        
        public void FinishClass() {
            Dispose();
        }
        
        public void Dispose() {
        }
        
        public bool IsWinFormHostable() {
            return false;
        }
        
        private RalmeNix.Projection.ViewModel.ProjectionViewModel _projectionViewModel;
        /// <summary>
        /// A view model of any other type gives null: the data context is cleared and StudentsView
        /// keeps whatever context it already had.
        /// </summary>
        public void SetViewModel(object viewModel) {
            _projectionViewModel = viewModel as RalmeNix.Projection.ViewModel.ProjectionViewModel;
            this.DataContext = _projectionViewModel;
            if(null !=_projectionViewModel){
                StudentsView.DataContext = _projectionViewModel.StudentsViewModel;
            }
        }
        
        public System.Windows.Controls.UserControl GetUIObject() {
            return this;
        }
        
        /// <summary>
        /// SetViewModel must have supplied a ProjectionViewModel first, since both branches write
        /// to it. Example: if reserve is the string form of the ProjectionView hot type, the
        /// students list is shown. Any other reserve shows the projection panel when the status
        /// already lists at least one user, and the students list when it lists none.
        /// </summary>
        public void Active(object reserve)
        {
            if (reserve is string && MelroRex.LaunchUtils.EnumUtils.EnumToString(AddinService.Enum.Resource.HotType.ProjectionView).Equals(reserve.ToString()))
            {
                _projectionViewModel.ProjectionViewEnum = RalmeNix.Projection.Enum.ProjectionViewEnum.StudentsView;
            }
            else
            {
                _projectionViewModel.ProjectionViewEnum = RalmeNix.Projection.Service.ContextService.AddInDataCtx.Status.UserInfoList.Count > 0 ? RalmeNix.Projection.Enum.ProjectionViewEnum.ProjectionPanel : RalmeNix.Projection.Enum.ProjectionViewEnum.StudentsView;
            }
        }
    }
}

#pragma warning restore 1591
