/*
 * Shows the membership points page. The constructor creates its own view model, makes it the data
 * context and runs its load command. Duration picks, integral-type toggles and paging of the
 * detail list are all passed on to that view model. The view only chooses which command to run or
 * which flag to set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;
using RalmeNix.JsonModel.MembershipPoint.getUserIntegralDetailList;
using RalmeNix.LaunchMVVM;
using RalmeNix.PrepareCenter.ViewModel.HistoryLesson;
using RalmeNix.PrepareCenter.ViewModel.MembershipPoint;
using TeachDurationEnum = RalmeNix.PrepareCenter.ViewModel.MembershipPoint.TeachDurationEnum;
using RalmeNix.UIResources.Controls;
using MelroRex.LaunchUtils;
namespace RalmeNix.PrepareCenter.View.MembershipPoint
{
    public partial class MembershipPointView : UserControl
    {
        private readonly MembershipPointViewModel _viewModel;
 
        public MembershipPointView()
        {
            InitializeComponent();
            _viewModel = new MembershipPointViewModel();
            DataContext = _viewModel;
            // The rank, the periods and the first page of the history load once, with the view.
            _viewModel.LoadCommand.Execute(null);
        }

        private void Selector_OnSelectionChanged(object sender, EventArgs e)
        {
            var selectedItem = ComboBoxDuration.SelectedValue as TeachDuration;
            if (selectedItem == null) return;
            // Picking the option entry sets the flag that shows the active-time setting instead of
            // reloading. Any other duration reloads the list straight away through the
            // type-changed command.
            if (selectedItem.DurationType == TeachDurationEnum.Option.EnumToString())
            {
                _viewModel.IsSetActiveTimeShow = true;
            }
            else
            {
                _viewModel.TypeSelectedChangedCommand.Execute(null);
            }
        }

        private void ToggleButton_OnChecked(object sender, EventArgs e)
        {
            // Only AiRadioButton senders are handled. If the button's data context is not an
            // IntegralType, the selected type becomes null.
            var checkedButton = sender as AiRadioButton;
            if (checkedButton != null)
            {
                var selectedItem = checkedButton.DataContext as IntegralType;
                _viewModel.SelectedIntegralType = selectedItem;
                // A new type restarts paging at page 1 before the reload, so the list does not
                // continue from the previous type's page.
                _viewModel.CurPageIndex = 1;
                _viewModel.TypeSelectedChangedCommand.Execute(null);
            }
        }

        private void sv_OnEventPaging(EventShowMoreArg e)
        {
            _viewModel.InitUserIntegralDetailList(false);

            // After the next page is requested, the inner ScrollViewerBase named "svb" inside
            // PeriodScrollView is scrolled to the bottom.
            var scrollViewerBase = VisualTreeUtils.GetChildObject<ScrollViewerBase>(PeriodScrollView, "svb");
            scrollViewerBase.ScrollToBottom();
        }
    }
}
