/*
 * Code-behind for a WPF list view that creates its own view model and makes it the DataContext, so
 * bindings and these handlers share one instance. On load, it fills the query control with study
 * factor data and passes the control's options to the view model as the query condition. It then
 * loads the view model and shows the chosen factors in read-only text fields. A change in the
 * query control pushes the new options, resets the search and refreshes those fields. Dispose
 * passes on to the view model.
 */
using System;
using System.Linq;
using System.Windows;
using AddinService.EventArgs.CommonUIControl;
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourcePlayer.Base;
using RalmeNix.CommonUIControl.QueryControl;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.LearnToPractice.ViewModel;

namespace RalmeNix.LearnToPractice.View
{
    /// <summary>
    /// LearnToPracticeListView.xaml 的交互逻辑
    /// </summary>
    public partial class LearnToPracticeListView : IResourceClose, IDisposable
    {
        public event CloseEventHandler CloseEvent;

        /// <summary>
        /// Readonly and created only in the constructor, so every handler below works on the same
        /// view model that the XAML binds to.
        /// </summary>
        private readonly LearnToPracticeListViewModel _learnToPracticeListViewModel;

        public LearnToPracticeListView()
        {
            InitializeComponent();

            _learnToPracticeListViewModel = new LearnToPracticeListViewModel();
            DataContext = _learnToPracticeListViewModel;
        }

        private void LearnToPracticeListView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The window service is attached before the Loaded call below, so the view model
            // already has it while it loads.
            _learnToPracticeListViewModel.OwnWindowService = new GetOwnWindowService(this);

            // SetData must run before GetOptions, because the options are read back from the
            // control after it has been filled.
            BookQueryCtrl.SetData(_learnToPracticeListViewModel.GetStudyFactorData(true));
            _learnToPracticeListViewModel.SetQueryCondition(BookQueryCtrl.GetOptions());
            // Loading runs only after the query condition is set, so the first load uses the
            // control's initial options.
            _learnToPracticeListViewModel.Loaded();
            SetBookSelectedPropertiesText();
        }

        private void BookQueryCtrl_OnStudyFactorChanged(object sender, RoutedPropertyChangedEventArgs<StudyFactorChangedArgs> e)
        {
            _learnToPracticeListViewModel.SetQueryCondition(BookQueryCtrl.GetOptions());
            // The condition is replaced before ResetSearch, so the reset search runs with the
            // newly chosen factors.
            _learnToPracticeListViewModel.ResetSearch();
            SetBookSelectedPropertiesText();
        }

        /// <summary>
        /// 设置地区学段学科词条信息
        /// </summary>
        private void SetBookSelectedPropertiesText()
        {
            var chosedFactors = BookQueryCtrl.GetChosedFactors();
            // With no chosen factors, all five fields have their text and tooltip cleared, and the
            // method returns early.
            if (chosedFactors == null || chosedFactors.Count < 1)
            {
                txtArea.Text = "";
                txtArea.ToolTip = "";
                txtSection.Text = "";
                txtSection.ToolTip = "";
                txtTerm.Text = "";
                txtTerm.ToolTip = "";
                txtGrade.Text = "";
                txtGrade.ToolTip = "";
                txtSubject.Text = "";
                txtSubject.ToolTip = "";
                return;
            }

            // Each factor type takes its first match only. A type that is not chosen leaves its
            // field empty, so with only section and subject chosen, area, grade and term show
            // blank.
            var area = chosedFactors.FirstOrDefault(c => c.FactorModelType == FactorModel.ShareRangeFactor);
            txtArea.Text = area != null ? area.DictName : string.Empty;
            txtArea.ToolTip = area != null ? area.DictName : string.Empty;

            var section = chosedFactors.FirstOrDefault(c => c.FactorModelType == FactorModel.SectionFactor);
            txtSection.Text = section != null ? section.DictName : string.Empty;
            txtSection.ToolTip = section != null ? section.DictName : string.Empty;

            var grade = chosedFactors.FirstOrDefault(c => c.FactorModelType == FactorModel.GradeFactor);
            txtGrade.Text = grade != null ? grade.DictName : string.Empty;
            txtGrade.ToolTip = grade != null ? grade.DictName : string.Empty;

            var term = chosedFactors.FirstOrDefault(c => c.FactorModelType == FactorModel.TermFactor);
            txtTerm.Text = term != null ? term.DictName : string.Empty;
            txtTerm.ToolTip = term != null ? term.DictName : string.Empty;

            var subject = chosedFactors.FirstOrDefault(c => c.FactorModelType == FactorModel.SubjectFactor);
            txtSubject.Text = subject != null ? subject.DictName : string.Empty;
            txtSubject.ToolTip = subject != null ? subject.DictName : string.Empty;
        }

        public void Dispose()
        {
            _learnToPracticeListViewModel.Dispose();
        }

        /// <summary>
        /// The handler is empty and leaves e untouched, so it never cancels the close.
        /// </summary>
        public void Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }
    }
}
