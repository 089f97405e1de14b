/*
 * Lists the user's own teaching plans. The constructor creates the view model, gives it a window
 * service for this control and makes it the DataContext. Each Loaded runs the load command.
 * Picking the Option duration turns on the active-time setting. Each paging request from the
 * scroll view fetches more plans through GetTechPlanList.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TeachPlanIn.ViewModel;
using MelroRex.LaunchUtils;

namespace RalmeNix.TeachPlanIn.View
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;
    using RalmeNix.LaunchMVVM.ViewModel;
    using RalmeNix.TeachPlanIn.ViewModel;
    using MelroRex.LaunchUtils;

    public partial class MyTechPlanView
    {
        #region Member Variables
        /// <summary>
        /// Created once in the constructor and shared by every handler here.
        /// </summary>
        private readonly MyTechPlanViewModel _viewModel = null;
        #endregion

        #region Construction
        public MyTechPlanView()
        {
            this.InitializeComponent();
            this._viewModel = new MyTechPlanViewModel()
            {
                OwnWindowService = new GetOwnWindowService(this)
             
            };
          
            this.DataContext = this._viewModel;
            this.Loaded += this.MyTechPlanView_Loaded;

        }
        #endregion

        #region Event Handlers

        private void MyTechPlanView_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on every Loaded, so reattaching the view to the visual tree loads the list
            // again.
            this._viewModel.LoadCommand.Execute(null);
        }

        private void Selector_OnSelectionChanged(object sender, EventArgs e)
        {
            var selectedDuration = this.ComboBoxDuration.SelectedValue as TeachDuration;

            // The enum is compared by its string form. This handler only sets IsSetActiveTimeShow
            // to true; choosing another duration does not clear it here.
            if (selectedDuration != null && selectedDuration.DurationType == EnumUtils.EnumToString(TeachDurationEnum.Option))
            {
                this._viewModel.IsSetActiveTimeShow = true;
            }
        }

        private void sv_OnEventPaging(EventShowMoreArg e)
        {
            // Each paging request calls GetTechPlanList(false) on the same view model.
            this._viewModel.GetTechPlanList(false);
           
        }


        #endregion


        private void PeriodScrollView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
          
        }

        private void Popup_OnClosed(object sender, EventArgs e)
        {

        }


    }
}
