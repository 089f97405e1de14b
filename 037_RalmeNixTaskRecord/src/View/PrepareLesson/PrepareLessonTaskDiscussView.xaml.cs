/*
 * Code-behind for a discussion-detail view that runs the view model's refresh timer and queries
 * while the view is loaded. Loaded starts the timer and the first query, paging asks for further
 * data, and Unloaded stops the timer and disposes the view model. A student selector narrows the
 * query and relabels its button. The chosen IDs are kept in a field so the next selector opens
 * with the same choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;
using RalmeNix.CommonUIControl.StudentSelector;
using RalmeNix.Core;
using RalmeNix.TaskRecord.Service;
using RalmeNix.TaskRecord.ViewModel.PrepareLesson;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using Application = System.Windows.Application;
using Border = System.Windows.Controls.Border;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Controls.UserControl;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.TaskRecord.View.PrepareLesson
{
    /// <summary>
    /// 话题详情View
    /// </summary>
    public partial class PrepareLessonTaskDiscussView : UserControl
    {
        /// <summary>
        /// Null means every student is selected. The selector is then opened with IsSelectedAll
        /// set.
        /// </summary>
        List<string> _selectedStudentsId;
        MultipleStudentsSelector _multipleStudentsSelector = null;

        public PrepareLessonTaskDiscussView()
        {
            InitializeComponent();
        }

        private void PrepareLessonTaskDiscussView_OnLoaded(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as PrepareLessonTaskDiscussViewModel;
            if (vm != null)
            {
                // InitTimer must run before RefreshTimer is used, because Start is called on what
                // it sets up.
                vm.InitTimer();
                vm.RefreshTimer.Start();
                vm.AsyncQueryDissusDetails();
            }
        }

        private void MoreDataControl_OnEventPaging(EventShowMoreArg e)
        {
            var vm = DataContext as PrepareLessonTaskDiscussViewModel;
            if (vm != null)
            {
                // Paging passes false, while a new student selection passes true.
                vm.AsyncQueryDissusDetails(false);
            }
        }

        private void BtnStudentSelectorOnClick(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as PrepareLessonTaskDiscussViewModel;
            if (vm == null)
            {
                return;
            }
            // A new selector is built on every click, seeded with the last confirmed selection.
            _multipleStudentsSelector = new MultipleStudentsSelector(vm.ClassId)
            {
                SelectedStudentsId = _selectedStudentsId,
                IsSelectedAll = _selectedStudentsId == null
            };

            // On phones the selector is shown through AiPopupWin as a modal dialog. The close
            // handler is called directly once Show returns, instead of through CloseEvent.
            if (ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.Phone)
            {
                AiPopupWin.Show(Window.GetWindow(this), _multipleStudentsSelector, new Thickness(0),
                    LanguageFactory.GetStringByKey("GlobalLanguage_SelectStudents"),
                    ModelStatus.ModelDialog, true, false, false, false);
                MultipleStudentsSelectorCloseEvent(_multipleStudentsSelector);
                return;
            }
            // On other environments the selector is loaded as a floating resource. The handler
            // runs when the selector raises CloseEvent.
            _multipleStudentsSelector.CloseEvent += MultipleStudentsSelectorCloseEvent;
            CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>()
                .LoadMedia(_multipleStudentsSelector, null, AddinService.Enum.ResourcePlayer.ResourceJoint.Float,
                    LanguageFactory.GetStringByKey("GlobalLanguage_SelectStudents"),
                    AddinService.Enum.ResourcePlayer.ResourceLevel.Default);
        }

        /// <summary>
        /// Acts only on a confirmed dialog. It always returns true.
        /// </summary>
        private bool MultipleStudentsSelectorCloseEvent(object sender)
        {
            var mdl = sender as MultipleStudentsSelector;
            if (mdl != null && mdl.DialogResult)
            {
                // Selecting all is stored as null, but the query still receives the selector's ID
                // list.
                _selectedStudentsId = mdl.IsSelectedAll ? null : mdl.SelectedStudentsId;
                var vm = DataContext as PrepareLessonTaskDiscussViewModel;
                vm.AsyncQueryDissusDetails(true, mdl.SelectedStudentsId);
                if (mdl.IsSelectedAll)
                {
                    BtnStudentSelector.Text = LanguageFactory.GetStringByKey("GlobalLanguage_All");
                }
                else if (mdl.SelectedStudentsId.Count > 1)
                {
                    // For example, with the first student "A" and 3 IDs, the label reads "A等3人".
                    BtnStudentSelector.Text = string.Format("{0}等{1}人", mdl.SelectedStudents[0].StudentName, mdl.SelectedStudentsId.Count);
                }
                else
                {
                    BtnStudentSelector.Text = mdl.SelectedStudents[0].StudentName;
                }
            }
            return true;
        }

        private void CancelReplyOnClick(object sender, RoutedEventArgs e)
        {
            // The CheckBox's DataContext is expected to be the reply text box, which gets cleared.
            // Any other context does nothing.
            var obj = (sender as CheckBox).DataContext as AiInfoTextBox;
            if (obj != null)
            {
                obj.Clear();
            }
        }

        private void PrepareLessonTaskDiscussView_Unloaded(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as PrepareLessonTaskDiscussViewModel;
            if (vm != null)
            {
                // The timer is stopped before the view model is disposed. A later Loaded calls
                // InitTimer again before restarting it.
                vm.RefreshTimer.Stop();
                vm.Dispose();
            }
        }

        private void moreContent_Click(object sender, RoutedEventArgs e)
        {
            // Scrolls the more-data scroll view back to its top.
            mdcSV.BackToTop(mdcSV);
        }
    }
}
