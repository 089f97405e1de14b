using System.Windows;
using System.Windows.Controls;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using RalmeNix.TaskRecord.Controls.ViewModel;

namespace RalmeNix.TaskRecord.Controls.View
{
    /// <summary>
    /// TeachTaskResultToVote.xaml 的交互逻辑
    /// </summary>
    [ResourceContract(TypeHot = HotType.AL_VOTE_TASK, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.CANTANTE)]
    public partial class TeachTaskResultToVote : UserControl, IResourceView
    {
        private TeachTaskResultToVoteViewModel _vm;

  

        public TeachTaskResultToVote()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
           
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        public void SetViewModel(object viewModel)
        {
            // A view model of any other type is ignored, leaving _vm null.
            _vm = viewModel as TeachTaskResultToVoteViewModel;
            if (_vm == null)
            {
                return;
            }

            DataContext = _vm;
            // InitData runs only after DataContext is set, so bindings see the data it loads; the
            // load command then ticks and numbers the first items (InitData's default number is the
            // one the view model already holds, so setting it refreshes nothing).
            _vm.InitData();
            _vm.LoadCommand.Execute(null);
        }

        public UserControl GetUIObject()
        {
            return this;
        }


        private void RandomNumbCtrl_OnInputChange(object sender, RoutedEventArgs e)
        {
           // Passes the number straight to the view model; if SetViewModel never got a matching
           // view model, _vm is null here.
           _vm.MaxNumber = randomNumbCtrl.InputNum;
        }
    }
}
