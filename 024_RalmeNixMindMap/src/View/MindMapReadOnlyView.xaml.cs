using System.Windows.Controls;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Panel;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;

namespace RalmeNix.MindMap.View
{
    /// <summary>
    /// MindMapReadOnlyView.xaml 的交互逻辑
    /// </summary>
    [ResourceContract(TypeHot = HotType.MindMap, UsageEnvironment = ResourceEnvironment.Banke, ShowType = ResourceShowType.WPF)]
    [ResourceContract(TypeHot = HotType.MindMap, UsageEnvironment = ResourceEnvironment.WorksLibrary, ShowType = ResourceShowType.WPF)]
    [ResourceContract(TypeHot = HotType.MindMap, UsageEnvironment = ResourceEnvironment.HomeWork, ShowType = ResourceShowType.WPF)]
    // The keys of its view model: a nested mind map (and one the server sends under ExamQuestion) opened by
    // MindMapReadOnlyViewModel as a dialog (Player) or in the teaching panel (Launch), and a student's result
    // opened by MindMapPushResultViewModel (Tab).
    [ResourceContract(TypeHot = HotType.MindMap, UsageEnvironment = ResourceEnvironment.Player, ShowType = ResourceShowType.Panel3)]
    [ResourceContract(TypeHot = HotType.MindMap, UsageEnvironment = ResourceEnvironment.Launch, ShowType = ResourceShowType.Panel3)]
    [ResourceContract(TypeHot = HotType.ExamQuestion, UsageEnvironment = ResourceEnvironment.Player, ShowType = ResourceShowType.Panel3)]
    [ResourceContract(TypeHot = HotType.MindMapResult, UsageEnvironment = ResourceEnvironment.StreamPlayPrepare, ShowType = ResourceShowType.Tab)]
    [ResourceContract(TypeHot = HotType.MindMapResult, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Tab)]
    public partial class MindMapReadOnlyView : UserControl, IResourceView
    {
        /// <summary>
        /// Read-only view for mind-map resources, registered by the attributes above; it holds no
        /// state of its own.
        /// </summary>
        public MindMapReadOnlyView()
        {
            InitializeComponent();
        }
        public void Dispose()
        {

        }

        public bool IsWinFormHostable()
        {
            // Returning false reports that this view is not hosted inside a WinForms host.
            return false;
        }

        public void SetViewModel(object viewModel)
        {
            // A null view model is ignored and the previous DataContext stays in place.
            if (viewModel == null)
            {
                return;
            }
            var viewModelBase = viewModel as ViewModelBase;
            // Only ViewModelBase instances get an owner window service; other view models are
            // still bound but have none.
            if (viewModelBase != null)
                viewModelBase.OwnWindowService = new GetOwnWindowService(this);
            this.DataContext = viewModel;
        } 

        /// <summary>
        /// 获取该教学任务的UIElement
        /// </summary>
        /// <returns></returns>
        public UserControl GetUIObject()
        {
            return this;
        }
    }
}
