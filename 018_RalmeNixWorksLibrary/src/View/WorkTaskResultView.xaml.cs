/*
 * Result view for a production teach task, registered through its contract attributes for several
 * prepare, lesson and student environments. It creates its own WorkTaskResultViewModel as
 * DataContext and forwards the ITeachChildTaskView calls (task info, child task info, class id,
 * dispose) to it. The host must set LayerKey before Loaded, which passes it to the view model. Tab
 * changes create the answer list and ranking views on first use, start the answer refresh timer
 * and refresh rankings on later visits.
 */
using System.ComponentModel;
using System.Windows;
using AddinService.Attributes.TeachTask;
using AddinService.Enum.TeachTask;
using AddinService.EventHandler.Resource;
using AddinService.Interface.TeachTask;
using AddinService.Model.TeachTask;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Controls;
using RalmeNix.WorksLibrary.ViewModel;
using System.Windows.Controls;

namespace RalmeNix.WorksLibrary.View
{
    /// <summary>
    /// WorkTaskResultView.xaml 的交互逻辑
    /// </summary>
    [TeachTaskContract(TeachTaskType.Production, TeachTaskShowType.Single, TeachTaskUsageEnvironment.PrepareCenter, TeachTaskShowModel.Normal)]
    [TeachTaskContract(TeachTaskType.Production, TeachTaskShowType.Single, TeachTaskUsageEnvironment.PrepareLessonDetail, TeachTaskShowModel.Normal)]
    [TeachTaskContract(TeachTaskType.Production, TeachTaskShowType.Single, TeachTaskUsageEnvironment.Student, TeachTaskShowModel.Normal)]
    [TeachTaskContract(TeachTaskType.Production, TeachTaskShowType.Single, TeachTaskUsageEnvironment.LessonPrepareTeachProcess, TeachTaskShowModel.Normal)]
    [TeachTaskContract(TeachTaskType.Production, TeachTaskShowType.Single, TeachTaskUsageEnvironment.LessonPrepareTeachProcess, TeachTaskShowModel.OnlyShowResource)]
    public partial class WorkTaskResultView : UserControl, ITeachChildTaskView
    {

        private readonly WorkTaskResultViewModel _workTaskResultViewModel;
        public WorkTaskResultView()
        {
            InitializeComponent();
            // In the designer no view model is created and DataContext stays unset.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            _workTaskResultViewModel = new WorkTaskResultViewModel();
            _workTaskResultViewModel.OwnWindowService = new GetOwnWindowService(this);
            DataContext = _workTaskResultViewModel;
        }

        private void WorkTaskResultView_Loaded(object sender, RoutedEventArgs e)
        {
            // LayerKey is copied at load time, so a key set after Loaded does not reach the view
            // model.
            _workTaskResultViewModel._layerKey = LayerKey;
            _workTaskResultViewModel.Loaded();
        }

        public void SetTeachTaskInfo(TeachTaskInfo teachTaskInfo)
        {
            _workTaskResultViewModel.SetTeachTaskInfo(teachTaskInfo);
        }

        public void SetChildTaskInfo(TeachChildTaskInfo teachChildTaskInfo)
        {
            _workTaskResultViewModel.SetChildTaskInfo(teachChildTaskInfo);
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        public void SetClassId(string classId)
        {
            _workTaskResultViewModel.SetClassId(classId);
        }

        public void SetIsAnswerView(bool isAnswerView = false)
        {
            
        }

        public event CloseEventHandler CloseEvent;

        public string LayerKey { get; set; }

        public void Closing(object sender, CancelEventArgs e)
        {
           
        }

        /// <summary>
        /// Forwards disposal to the view model created in the constructor.
        /// </summary>
        public void Dispose()
        {
            _workTaskResultViewModel.Dispose();
        }

        private void AiTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the second and third tabs (indexes 1 and 2) are handled; other indexes do
            // nothing.
            switch (ResultTab.SelectedIndex)
            {
                case 1:
                    // The answer list view model is created on the first visit to this tab and
                    // reused after that.
                    if (_workTaskResultViewModel.AnswerListViewModel == null)
                    {
                        _workTaskResultViewModel.InitAnswerListView();
                    }
                    //不为已完成则启动计时器
                    if ("4" != _workTaskResultViewModel.AnswerListViewModel.GetEndStatus()) _workTaskResultViewModel.AnswerListViewModel.InitTimer();
                    // RefreshTimer may be null, so it is started only when present.
                    if (_workTaskResultViewModel.AnswerListViewModel.RefreshTimer != null) _workTaskResultViewModel.AnswerListViewModel.RefreshTimer.Start();
                    break;
                case 2:
                    // The first visit builds the ranking view; later visits refresh it instead of
                    // building it again.
                    if (_workTaskResultViewModel.WorkRankView == null)
                    {
                        _workTaskResultViewModel.InitWorkRankView();
                    }
                    else
                    {
                        _workTaskResultViewModel.WorkRankView.WorksRankingRefresh();
                    }
                    break;

            }
        }
    }
}
