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
    public partial class ProjectionView : System.Windows.Controls.UserControl, AddinService.Interface.Resource.Panel.IResourceView, AddinService.Interface.Resource.Other.IWinFormHostable, AddinService.Interface.Resource.Other.IResourcePart, System.IDisposable, AddinService.Interface.Projection.Service.IFinishClass, AddinService.Interface.Resource.Other.IActive, System.Windows.Markup.IComponentConnector {
        
        #pragma warning disable 649
        internal RalmeNix.Projection.View.ProjectionStudentsView StudentsView;
        #pragma warning restore 649
        #pragma warning disable 649
        internal RalmeNix.Projection.View.ProjectionPanel ContentPanel;
        #pragma warning restore 649
        #pragma warning disable 649
        internal RalmeNix.UIResources.Controls.AiButton ButtonProjection;
        #pragma warning restore 649
        #pragma warning disable 649
        internal RalmeNix.UIResources.Controls.AiButton ButtonViewDesk;
        #pragma warning restore 649
        #pragma warning disable 649
        internal RalmeNix.UIResources.Controls.AiButton RandomProjection;
        #pragma warning restore 649
        #pragma warning disable 649
        internal RalmeNix.UIResources.Controls.AiButton ButtonClose;
        #pragma warning restore 649
        private bool _contentLoaded;
        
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
        
        public void Active(object reserve)
        {
            if (reserve is string && MelroRex.LaunchUtils.EnumUtils.EnumToString(AddinService.Enum.Resource.HotType.ProjectionView).Equals(reserve.ToString()))
            {
                _projectionViewModel.ProjectionViewEnum = RalmeNix.Projection.Enum.ProjectionViewEnum.StudentsView;
            }
            else
            {
                _projectionViewModel.ProjectionViewEnum = RalmeNix.Projection.Service.ContextService.AddInDataCtx.Status.UserInfoList.Count > 0 ? RalmeNix.Projection.Enum.ProjectionViewEnum.ProjectionView : RalmeNix.Projection.Enum.ProjectionViewEnum.StudentsView;
            }
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/RalmeNix.Projection;component/view/projectionview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\view\ProjectionView.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.StudentsView = ((RalmeNix.Projection.View.ProjectionStudentsView)(target));
            return;
            case 2:
            this.ContentPanel = ((RalmeNix.Projection.View.ProjectionPanel)(target));
            return;
            case 3:
            this.ButtonProjection = ((RalmeNix.UIResources.Controls.AiButton)(target));
            return;
            case 4:
            this.ButtonViewDesk = ((RalmeNix.UIResources.Controls.AiButton)(target));
            return;
            case 5:
            this.RandomProjection = ((RalmeNix.UIResources.Controls.AiButton)(target));
            return;
            case 6:
            this.ButtonClose = ((RalmeNix.UIResources.Controls.AiButton)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
