/*
 * A WPF panel that shows a paper's answer results as groups of student cards, lets the user pick
 * exactly two students to compare, and loads more cards as the scroll viewer nears its bottom. The
 * view model comes from the DataContext of an ancestor PapperAnswerResult named "taskResult" when
 * there is one, and otherwise from the one passed to SetViewModel. Selection handlers toggle
 * GroupStudent.IsChecked, count checked students across every group, and then call
 * SetSelectStudentInfo, which rebuilds the selected list and enables or disables the remaining
 * cards. Scroll, size and mouse-move handlers take the column count from the list width and call
 * the view model's ScrollViewerMouseMove or QueryStudentInfo until the added rows fill the
 * viewport plus 100. Several flags pass state between handlers: a group-name click records a group
 * id, and the next scroll change uses that id and then clears it.
 */
namespace RalmeNix.TaskRecord.View.Papper.TeachCenter
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using AddinService.Message;
    using AddinService.Model.Ratio;
    using RalmeNix.BusinessCommon.MsgBoxService;
    using RalmeNix.Core;
    using RalmeNix.Core.Interface.Message;
    using RalmeNix.JsonModel.TaskRecord;
    using RalmeNix.JsonModel.TaskRecord.getPaperAnswerResult;
    using RalmeNix.TaskRecord.Language;
    using RalmeNix.TaskRecord.ViewModel.Papper;
    using RalmeNix.UIResources.Controls;
    using RalmeNix.UIResources.Enums;
    using MelroRex.LaunchUtils;

    /// <summary>
    /// AnswerResultControl.xaml 的交互逻辑
    /// </summary>
    public partial class AnswerResultControl : UserControl, AddinService.Interface.Resource.Panel.IResourceView
    {
        /// <summary>
        /// When true, loading goes through QueryStudentInfo filtered by ChartSelectedItemID instead
        /// of ScrollViewerMouseMove, and the scroll-change group top-up is skipped.
        /// </summary>
        public bool _isSelectStatus;
        /// <summary>
        /// SetStudentInfo runs its second fill loop only when this is true and neither
        /// _isSelectStatus nor _isGroupVisibility is set.
        /// </summary>
        public bool _chartItemClick;
        /// <summary>
        /// Id of the group whose name checkbox was last checked. It is compared with the first
        /// pending group in _tempGroupInfos and reset to empty after each scroll change.
        /// </summary>
        private string _groupId = String.Empty;
        /// <summary>
        /// Set by a checked group-name click and cleared by the next scroll change. While it is
        /// true, the mouse-move and size-change handlers add no cards.
        /// </summary>
        private bool _isGroupVisibility;
        /// <summary>
        /// Lets the scroll-change top-up run without a group-name click. It is cleared once that
        /// top-up finishes.
        /// </summary>
        public bool isSetStudentResultStatus;

        public AnswerResultControl()
        {
            this.InitializeComponent();
            // The view model callback is wired on Loaded rather than here because GetViewModel
            // walks up the visual tree, and the parents exist only after the control is loaded.
            this.Loaded += this.AnswerResultControl_Loaded;
        }

        #region 属性

        /// <summary>
        /// 挪用答题结果类
        /// </summary>
        private PapperAnswerResultViewModel PaperResultViewModel { get; set; }

        #endregion 属性

        #region 事件

        /// <summary>
        /// 加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AnswerResultControl_Loaded(object sender, RoutedEventArgs e)
        {
            DispatcherUtils.Invoke(
                () =>
                    {
                        PapperAnswerResultViewModel vm = GetViewModel();
                        if (vm != null)
                        {
                            // Lets the view model call back into this control to show or hide
                            // cards after a refresh.
                            vm.RefreshStudentVisibilityAction = this.RefreshStudentVisibility;
                        }
                    });
        }

        /// <summary>
        /// 获取视图模型对象
        /// </summary>
        /// <returns></returns>
        public PapperAnswerResultViewModel GetViewModel()
        {
            // Prefers the ancestor's DataContext over PaperResultViewModel. If the ancestor exists
            // but its DataContext is another type, the result is null even when SetViewModel has
            // supplied a model.
            PapperAnswerResultViewModel vm;
            var resultCts = VisualTreeUtils.GetParentObject<PapperAnswerResult>(this, "taskResult");
            if (resultCts != null)
            {
                vm = resultCts.DataContext as PapperAnswerResultViewModel;
            }
            else
            {
                vm = this.PaperResultViewModel;
            }

            return vm;
        }

        /// <summary>
        /// Raised only when the control sits inside a PapperAnswerResult that is not in comparison
        /// mode. In the other cases the click selects students here instead.
        /// </summary>
        public event MouseButtonEventHandler OnGridStuItemLefttButtonUp;

        /// <summary>
        /// 学生信息Grid单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridStuItem_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Three cases, chosen by the ancestor: a non-comparison ancestor just forwards the
            // click; a comparison ancestor toggles the student using the ancestor's view model; no
            // ancestor toggles using the model from SetViewModel. Both toggle paths keep at most
            // two students checked.
            var resultCts = VisualTreeUtils.GetParentObject<PapperAnswerResult>(this, "taskResult");
            if (resultCts != null && !resultCts.IsComparisonAnswer)
            {
                if (OnGridStuItemLefttButtonUp != null)
                {
                    OnGridStuItemLefttButtonUp(sender, e);
                }
            }
            else if (resultCts != null && resultCts.IsComparisonAnswer)
            {
                var groupControl = sender as Grid;
                if (groupControl == null)
                {
                    return;
                }

                var groupStudent = groupControl.DataContext as GroupStudent;
                if (groupStudent == null)
                {
                    return;
                }

                // SetSelectStudentInfo disables every unchecked card once two students are
                // selected, so clicks on those cards stop here.
                if (!groupStudent.IsSelectStudentEnabled)
                {
                    return;
                }

                // A student whose status is "0" cannot be selected; the message is shown and
                // nothing changes.
                if (groupStudent.status == "0")
                {
                    MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.TaskRecord_NoAnswerUncheckd, MsgButton.OK);
                    return;
                }

                // The count is taken only when the clicked student is unchecked, because the
                // condition includes !groupStudent.IsChecked. Clicking a checked student leaves
                // the count at 0 and simply unchecks it below.
                int checkedCount = 0;
                var vm = resultCts.DataContext as PapperAnswerResultViewModel;
                if (vm != null
                    && vm._currResourceInfo != null
                    && !groupStudent.IsChecked
                    && vm.PaperResult != null
                    && vm.PaperResult.groupInfoList != null
                    && vm.PaperResult.groupInfoList.Count > 0)
                {
                    foreach (var item in vm.PaperResult.groupInfoList)
                    {
                        if (item.student4GroupList != null && item.student4GroupList.Count > 0)
                        {
                            foreach (var studentInfo in item.student4GroupList)
                            {
                                if (studentInfo.IsChecked)
                                {
                                    checkedCount++;
                                }
                            }
                        }
                    }
                }

                if (!groupStudent.IsChecked)
                {
                    // Worked case: with two students already checked, a third click shows the
                    // limit message and leaves the card unchecked; with one checked, the click
                    // makes it the second.
                    if (checkedCount >= 2)
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.TaskRecord_OnlyTwoStudents, MsgButton.OK);
                        groupStudent.IsChecked = false; //只能选择两个
                    }
                    else
                    {
                        groupStudent.IsChecked = true;
                    }
                }
                else
                {
                    groupStudent.IsChecked = false;
                }

                // vm may be null here; SetSelectStudentInfo then does nothing.
                this.SetSelectStudentInfo(vm);
            }
            else if (resultCts == null)
            {
                // Same rules as the comparison branch, but it reads the model stored by
                // SetViewModel. Here the count is taken whether or not the clicked student is
                // checked, which gives the same outcome.
                var frameworkElement = sender as Grid;
                if (frameworkElement == null)
                {
                    return;
                }

                var groupStudent = frameworkElement.DataContext as GroupStudent;
                if (groupStudent == null)
                {
                    return;
                }

                if (!groupStudent.IsSelectStudentEnabled)
                {
                    return;
                }

                if (groupStudent.status == "0")
                {
                    MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.TaskRecord_NoAnswerUncheckd, MsgButton.OK);
                    return;
                }

                int checkedCount = 0;
                if (this.PaperResultViewModel != null
                    && this.PaperResultViewModel._currResourceInfo != null
                    && this.PaperResultViewModel.PaperResult != null
                    && this.PaperResultViewModel.PaperResult.groupInfoList != null
                    && this.PaperResultViewModel.PaperResult.groupInfoList.Count > 0)
                {
                    foreach (var item in this.PaperResultViewModel.PaperResult.groupInfoList)
                    {
                        if (item.student4GroupList != null && item.student4GroupList.Count > 0)
                        {
                            foreach (var studentInfo in item.student4GroupList)
                            {
                                if (studentInfo.IsChecked)
                                {
                                    checkedCount++;
                                }
                            }
                        }
                    }
                }


                // A checked student is always unchecked. An unchecked one is checked only while
                // fewer than two others are checked.
                if (groupStudent.IsChecked)
                {
                    groupStudent.IsChecked = false;
                }
                else if (checkedCount >= 2)
                {
                    MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.TaskRecord_OnlyTwoStudents, MsgButton.OK);
                    groupStudent.IsChecked = false; //只能选择两个
                }
                else
                {
                    groupStudent.IsChecked = true;
                }

                this.SetSelectStudentInfo(this.PaperResultViewModel);
            }
        }

        /// <summary>
        /// 确定按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiBtnOk_OnClick(object sender, RoutedEventArgs e)
        {
            // Gathers the studentId of every checked student across all groups, in group order.
            // The result is sent only when exactly two ids were found.
            var studentChangeParam = new StudentChangeParam();
            studentChangeParam.CompareUserIdList = new List<string>();
            if (this.PaperResultViewModel != null && this.PaperResultViewModel._currResourceInfo != null)
            {
                // When there are no groups at all, the panel closes without sending anything or
                // showing a message.
                if (this.PaperResultViewModel == null
                    || this.PaperResultViewModel.PaperResult == null
                    || this.PaperResultViewModel.PaperResult.groupInfoList == null
                    || this.PaperResultViewModel.PaperResult.groupInfoList.Count <= 0)
                {
                    this.PaperResultViewModel._currResourceInfo.Close();
                    return;
                }

                foreach (var group in this.PaperResultViewModel.PaperResult.groupInfoList)
                {
                    if (group.student4GroupList == null || group.student4GroupList.Count <= 0)
                    {
                        continue;
                    }

                    foreach (var student in group.student4GroupList)
                    {
                        if (student.IsChecked)
                        {
                            studentChangeParam.CompareUserIdList.Add(student.studentId);
                        }
                    }
                }

                // Zero, one or three or more checked students all show the same prompt, and the
                // panel stays open.
                if (studentChangeParam.CompareUserIdList.Count != 2)
                {
                    MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.TaskRecord_SelectStudentComparative, MsgButton.OK);
                    return;
                }

                IMessangerService iMsgr = CoreFactory.GetInstance().GetMessangerService();
                // The change-student notification is posted through DispatcherUtils.BeginInvoke
                // rather than sent inline, and Close is called straight after the post.
                DispatcherUtils.BeginInvoke(
                    () => iMsgr.GetMessanger().NotifyColleagues(PaperMsg.MSG_CHANGESTUDENT, studentChangeParam));
                this.PaperResultViewModel._currResourceInfo.Close();
            }
        }

        /// <summary>
        /// 关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiBtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            // Closes through the current resource info. Nothing happens if no view model or
            // resource info is set.
            if (this.PaperResultViewModel != null && this.PaperResultViewModel._currResourceInfo != null)
            {
                this.PaperResultViewModel._currResourceInfo.Close();
            }
        }

        /// <summary>
        /// 勾选学生按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChkBtnChecked_OnClick(object sender, RoutedEventArgs e)
        {
            // A checkbox whose Tag is "0" is forced back to unchecked and shows the no-answer
            // message, matching the status "0" rule in the grid handler.
            var checkBox = sender as CheckBox;
            if (checkBox != null && checkBox.Tag != null && checkBox.Tag.ToString() == "0")
            {
                checkBox.IsChecked = false;
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.TaskRecord_NoAnswerUncheckd, MsgButton.OK);
                return;
            }

            var resultCts = VisualTreeUtils.GetParentObject<PapperAnswerResult>(this, "taskResult");
            var aiCheckBox = sender as AiCheckBox;
            if (aiCheckBox == null)
            {
                return;
            }

            var groupStudent = aiCheckBox.DataContext as GroupStudent;
            if (groupStudent == null)
            {
                return;
            }

            PapperAnswerResultViewModel vm;
            if (resultCts != null)
            {
                vm = resultCts.DataContext as PapperAnswerResultViewModel;
            }
            else
            {
                // SetViewModel assigns DataContext to the same model as PaperResultViewModel, so
                // this fallback reads the model that SetViewModel supplied.
                vm = this.DataContext as PapperAnswerResultViewModel;
            }

            // The count is taken after the click, so it includes the student just clicked. That is
            // why the limit test below uses > 2, while the grid handler counts before toggling and
            // uses >= 2.
            int checkedCount = 0;
            if (vm != null
                && vm._currResourceInfo != null
                && vm.PaperResult != null
                && vm.PaperResult.groupInfoList != null
                && vm.PaperResult.groupInfoList.Count > 0)
            {
                foreach (var item in vm.PaperResult.groupInfoList)
                {
                    if (item.student4GroupList != null && item.student4GroupList.Count > 0)
                    {
                        foreach (var studentInfo in item.student4GroupList)
                        {
                            if (studentInfo.IsChecked)
                            {
                                checkedCount++;
                            }
                        }
                    }
                }
            }

            // Worked case: two are checked and a third is clicked, so the count is 3 and the click
            // is undone with the limit message. Unchecking never triggers the limit.
            if (groupStudent.IsChecked && checkedCount > 2)
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.TaskRecord_OnlyTwoStudents, MsgButton.OK);
                groupStudent.IsChecked = false; //只能选择两个
            }

            this.SetSelectStudentInfo(vm);
        }

        /// <summary>
        /// 设置已选择学生信息
        /// </summary>
        /// <param name="paperAnswerVm"></param>
        public void SetSelectStudentInfo(PapperAnswerResultViewModel paperAnswerVm)
        {
            // Rebuilds SelectGroupStudent from scratch on every call. It clears the list, adds
            // each checked student in group order, and then sets the panel visibility, the tooltip
            // visibility and the enabled state of the other cards. The rebuild needs
            // _currResourceInfo. Without it the list stays empty and the panel collapses.
            if (paperAnswerVm != null && paperAnswerVm.SelectGroupStudent == null)
            {
                paperAnswerVm.SelectGroupStudent = new ObservableCollection<GroupStudent>();
            }

            if (paperAnswerVm != null)
            {
                paperAnswerVm.SelectGroupStudent.Clear();
            }

            if (paperAnswerVm != null
                && paperAnswerVm._currResourceInfo != null
                && paperAnswerVm.PaperResult != null
                && paperAnswerVm.PaperResult.groupInfoList != null
                && paperAnswerVm.PaperResult.groupInfoList.Count > 0)
            {
                foreach (var group in paperAnswerVm.PaperResult.groupInfoList)
                {
                    if (group.student4GroupList == null || group.student4GroupList.Count <= 0)
                    {
                        continue;
                    }

                    foreach (var student in group.student4GroupList)
                    {
                        if (student.IsChecked)
                        {
                            if (!string.IsNullOrEmpty(group.groupName))
                            {
                                // The label comes from the group's name, not the student's own
                                // value, so repeated calls write the same "(name)" text rather
                                // than nesting parentheses.
                                student.groupName = "(" + group.groupName + ")"; //学生加入所选择学生担任分组名
                            }

                            paperAnswerVm.SelectGroupStudent.Add(student);
                        }
                    }
                }
            }

            if (paperAnswerVm != null && paperAnswerVm.SelectGroupStudent != null)
            {
                // The selected-students panel shows with one or more selections. The tooltip shows
                // only with two or more.
                if (paperAnswerVm.SelectGroupStudent.Count > 0)
                {
                    paperAnswerVm.SelectStudentVisibility = Visibility.Visible;
                }
                else
                {
                    paperAnswerVm.SelectStudentVisibility = Visibility.Collapsed;
                }

                if (paperAnswerVm.SelectGroupStudent.Count > 1)
                {
                    paperAnswerVm.SelectStudentToolTipVisibility = Visibility.Visible;
                }
                else
                {
                    paperAnswerVm.SelectStudentToolTipVisibility = Visibility.Collapsed;
                }
            }

            // Worked case: with one student selected, isSelect stays true and every unchecked card
            // is re-enabled. With two selected it becomes false and every unchecked card is
            // disabled. The enabled state of checked cards is left alone.
            bool isSelect = true;
            if (paperAnswerVm != null && paperAnswerVm.SelectGroupStudent != null)
            {
                if (paperAnswerVm.SelectGroupStudent.Count > 1)
                {
                    isSelect = false;
                }

                if (paperAnswerVm.PaperResult != null
                    && paperAnswerVm.PaperResult.groupInfoList != null
                    && paperAnswerVm.PaperResult.groupInfoList.Count > 0)
                {
                    foreach (var group in paperAnswerVm.PaperResult.groupInfoList)
                    {
                        if (group.student4GroupList == null || group.student4GroupList.Count <= 0)
                        {
                            continue;
                        }

                        foreach (var student in group.student4GroupList)
                        {
                            if (!student.IsChecked)
                            {
                                student.IsSelectStudentEnabled = isSelect;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 删除按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiBtnDelete_OnClick(object sender, RoutedEventArgs e)
        {
            var frameworkElement = sender as AiButton;
            if (frameworkElement == null)
            {
                return;
            }

            var groupStudent = frameworkElement.DataContext as GroupStudent;
            if (groupStudent == null)
            {
                return;
            }

            // Unchecking first means the rebuild below already leaves this student out. The later
            // removal by studentId removes only the first entry that matches, if one is still
            // present.
            groupStudent.IsChecked = false;

            var resultCts = VisualTreeUtils.GetParentObject<PapperAnswerResult>(this, "taskResult");
            if (resultCts != null)
            {
                var vm = resultCts.DataContext as PapperAnswerResultViewModel;
                if (vm != null)
                {
                    this.SetSelectStudentInfo(vm);
                    if (vm.SelectGroupStudent != null)
                    {
                        var stu = vm.SelectGroupStudent.Where(o => o.studentId == groupStudent.studentId).ToList();
                        if (stu.Any())
                        {
                            vm.SelectGroupStudent.Remove(stu[0]);
                        }
                    }
                }
            }
            else if (this.PaperResultViewModel != null)
            {
                this.SetSelectStudentInfo(this.PaperResultViewModel);
                if (this.PaperResultViewModel.SelectGroupStudent != null)
                {
                    var student =
                        this.PaperResultViewModel.SelectGroupStudent.Where(o => o.studentId == groupStudent.studentId)
                            .ToList();
                    if (student.Any())
                    {
                            this.PaperResultViewModel.SelectGroupStudent.Remove(student[0]);
                    }
                }
            }
        }

        /// <summary>
        /// 设置选择学生控件显示
        /// </summary>
        public void SetSelectCtrlVisibility()
        {
            // Installed as the view model's SetSelectStudentCtrlVisibility callback by
            // SetViewModel, so SetViewModel must run first. It shows the selection controls,
            // applies the model's default selection, and then syncs the selected list and enabled
            // flags.
            this.PaperResultViewModel.SetSelectStudentControlVisibility(Visibility.Visible);
            this.PaperResultViewModel.SetDefaultSelectStudent();
            this.SetSelectStudentInfo(this.PaperResultViewModel);
        }

        /// <summary>
        /// 分组Listbox布局大小发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AlbStuGroup_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var vm = this.GetViewModel();
            if (vm == null)
            {
                return;
            }

            // Runs only when the content already scrolls by more than 100 and no group-name click
            // is pending. Its job is to complete the partly filled last row of the last shown
            // group.
            if (this.aiScrollViewer.ScrollableHeight > 100 && !this._isGroupVisibility)
            {
                vm.IsStopInsert = true;
                var lastGroup = vm.PaperResult.groupInfoList.Last();
                // Nothing is added unless students are still pending and the first pending group
                // continues the group shown last.
                if (vm._tempGroupInfos.Count <= 0)
                {
                    return;
                }

                if (vm._tempGroupInfos[0].groupId != lastGroup.groupId)
                {
                    return;
                }

                // Column count comes from the list width divided by 264, the 244-wide student
                // border plus spacing. For example, a width of 800 gives 3 columns. A width under
                // 264 gives 0 columns, and then there is no row to complete.
                var colsCount = Convert.ToInt32(Math.Truncate(this.albStuGroup.ActualWidth / 264));
                if (colsCount <= 0)
                {
                    return;
                }

                // yu is the number of cards in the last row. A remainder of 0 means the row is
                // already full.
                int yu = lastGroup.student4GroupList.Count % colsCount;
                if (yu <= 0)
                {
                    return;
                }

                int num;
                // Fills the rest of the row, capped by the pending students. Example: 3 columns
                // and 7 shown gives yu 1, so 2 are needed; if only 1 is pending, num is 1.
                if (((colsCount - yu) > vm._tempGroupInfos[0].student4GroupList.Count))
                {
                    num = vm._tempGroupInfos[0].student4GroupList.Count;
                }
                else
                {
                    num = colsCount - yu;
                }

                // IsStopInsert is cleared before each ScrollViewerMouseMove call and set again
                // after the loop, so each call adds one student.
                for (int i = 0; i < num; i++)
                {
                    vm.IsStopInsert = false;
                    vm.ScrollViewerMouseMove();
                }

                vm.IsStopInsert = true;
            }
        }

        /// <summary>
        /// ScrollViewer鼠标在滚动条上运动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiScrollViewer_OnMouseMove(object sender, MouseEventArgs e)
        {
            var vm = this.GetViewModel();
            if (vm == null)
            {
                return;
            }

            // Loads more when less than 100 remains below the viewport. Example: extent 1000,
            // viewport 400 and offset 550 give 550 + 400 + 100 = 1050, which is more than 1000, so
            // cards are added.
            if (this.aiScrollViewer.ExtentHeight < this.aiScrollViewer.ContentVerticalOffset + this.aiScrollViewer.ViewportHeight + 100 && !this._isGroupVisibility)
            {
                vm.IsStopInsert = false;
                if (!this._isSelectStatus)
                {
                    vm.ScrollViewerMouseMove();
                }
                else
                {
                    // In select status a whole row is requested at once by passing the column
                    // count, where SetStudentInfo passes 1 per call.
                    var colsCount = Convert.ToInt32(Math.Truncate(this.albStuGroup.ActualWidth / 264));
                    vm.QueryStudentInfo(vm.ChartSelectedItemID, colsCount);
                }

                //预加载数据刷新后页面可能会往下跳，滚动条下移一点解决在mousemove时不知不觉上跳的问题
                this.aiScrollViewer.ScrollToVerticalOffset(this.aiScrollViewer.ContentVerticalOffset);
            }
        }

        /// <summary>
        /// 显示隐藏分组事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBoxGroupName_OnClick(object sender, RoutedEventArgs e)
        {
            // Both flags are reset first, so unchecking a group name, or any failed lookup, leaves
            // no group pending.
            this._isGroupVisibility = false;
            this._groupId = String.Empty;
            var checkBox = sender as AiCheckBox;
            if (checkBox == null)
            {
                return;
            }

            if (checkBox.IsChecked == true)
            {
                // The group is found by walking from the checkbox to its StackPanel and then to
                // the Grid whose DataContext is the GroupInfo. This relies on that exact nesting
                // in the template.
                var stackPanel = checkBox.Parent as StackPanel;
                if (stackPanel == null)
                {
                    return;
                }

                var parentGrid = stackPanel.Parent as Grid;
                if (parentGrid == null)
                {
                    return;
                }

                var group = parentGrid.DataContext as GroupInfo;
                if (group == null)
                {
                    return;
                }

                this._isGroupVisibility = true;
                // Recorded for the next scroll change, which uses this group id and then clears
                // it.
                this._groupId = group.groupId;
            }
        }

        /// <summary>
        /// ScrollViewer滚动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiScrollViewer_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Both the inner and the outer finally reset the group flags. Any exception is logged
            // with its stack trace and does not escape the scroll event.
            try
            {
                var vm = this.GetViewModel();
                if (vm == null)
                {
                    return;
                }

                try
                {

                    //若分组Listbox没有数据则仅加载一个学生高度
                    double studentControlHeight = this.GetStudentControlHeight();
                    // With no card realized there is no row height to measure, so nothing is
                    // loaded. The finally block still clears the group flags.
                    if (studentControlHeight <= 0)
                    {
                        return;
                    }

                    //获取Listbox的列数
                    var colsCount = Convert.ToInt32(Math.Truncate(this.albStuGroup.ActualWidth / 264));

                    //获取ScrollViewer高度
                    double scrollViewerHeight = this.aiScrollViewer.ViewportHeight;

                    //计算数据高度
                    double itemsHeight = 0;

                    //勾选分组名称时填补资源学生数据
                    if (!this._isSelectStatus && vm._tempGroupInfos.Count > 0
                        && this.aiScrollViewer.ScrollableHeight < 100
                        && (this._isGroupVisibility || this.isSetStudentResultStatus))
                    {
                        // If the first pending group is the one just toggled, all of its students
                        // are added first, with one ScrollViewerMouseMove per student.
                        if (vm._tempGroupInfos[0].groupId == this._groupId
                            && vm._tempGroupInfos[0].student4GroupList != null)
                        {
                            var groupCount = vm._tempGroupInfos[0].student4GroupList.Count;
                            for (int j = 0; j < groupCount; j++)
                            {
                                vm.IsStopInsert = false;
                                vm.ScrollViewerMouseMove();
                            }
                        }

                        // Adds one student per call and counts one row height after every
                        // colsCount students. Example: viewport 500, row 200, 3 columns: rows are
                        // counted at 3, 6 and 9 students, reaching 600, which stops the loop at 9.
                        // A column count of 0 makes the modulo throw, and the catch logs that.
                        vm.IsAddNewGroup = true;
                        var i = 0;
                        while (itemsHeight < scrollViewerHeight + 100)
                        {
                            i++;
                            vm.IsStopInsert = false;
                            vm.ScrollViewerMouseMove();

                            if ((i % colsCount) == 0)
                            {
                                itemsHeight = itemsHeight + studentControlHeight;
                            }
                        }

                        vm.PaperStudentOrderBy();
                        vm.IsStopInsert = true;
                        this.isSetStudentResultStatus = false;
                    }

                    // A threshold of 100 lets SetStudentInfo fill the viewport when the content
                    // scrolls by up to 100.
                    this.SetStudentInfo(100);

                    vm.PaperStudentOrderBy();
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Normal, "隐藏分组补全数据失败：: " + ex.StackTrace);
                }
                finally
                {
                    this._isGroupVisibility = false;
                    this._groupId = String.Empty;
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Normal, "隐藏分组补全数据失败：: " + ex.StackTrace);
            }
            finally
            {
                this._isGroupVisibility = false;
                this._groupId = String.Empty;
            }
        }

        /// <summary>
        /// 获取分组内学生控件高度
        /// </summary>
        public double GetStudentControlHeight()
        {
            // Returns the height of the first realized student card plus 20 for spacing. It looks
            // through each group container, then the nested "AiListBoxStudentCtrl" list, then the
            // "BdStudent" border in the card template.
            for (int i = 0; i < this.albStuGroup.Items.Count; i++)
            {
                // ContainerFromIndex returns null for items that are not realized, and those are
                // skipped.
                ListBoxItem listBoxItem = this.albStuGroup.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                if (listBoxItem != null)
                {
                    AiListBox studentListBox = GetAiListBoxControl(listBoxItem, "AiListBoxStudentCtrl");
                    if (studentListBox != null)
                    {
                        for (int j = 0; j < studentListBox.Items.Count; j++)
                        {
                            ListBoxItem stuItem =
                                studentListBox.ItemContainerGenerator.ContainerFromIndex(j) as ListBoxItem;
                            if (stuItem != null)
                            {
                                var stuContentPresenter = FindVisualChild<ContentPresenter>(stuItem);
                                if (stuContentPresenter != null)
                                {
                                    var parentDateTemplate = stuContentPresenter.ContentTemplate;
                                    if (parentDateTemplate != null)
                                    {
                                        var bdStuName = parentDateTemplate.FindName("BdStudent", stuContentPresenter) as Border;
                                        if (bdStuName != null)
                                        {
                                            return bdStuName.ActualHeight + 20;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // 0 means no card is realized yet. Callers treat any value of 0 or less as a signal to
            // load nothing.
            return 0;
        }

        /// <summary>
        /// 获取Listbox里面的Listbox
        /// </summary>
        /// <param name="listBoxItem"></param>
        /// <returns></returns>
        public AiListBox GetAiListBoxControl(ListBoxItem listBoxItem, string aiListBoxName)
        {
            // Looks up the named element in the template of the first ContentPresenter found under
            // the item.
            ContentPresenter groupItemContentPresenter = FindVisualChild<ContentPresenter>(listBoxItem);
            return groupItemContentPresenter.ContentTemplate.FindName(aiListBoxName, groupItemContentPresenter) as AiListBox;
        }

        /// <summary>
        /// 查找可视化树里面的子元素
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private TChildItem FindVisualChild<TChildItem>(DependencyObject obj) where TChildItem : DependencyObject
        {
            // Depth-first search in pre-order. Each child is tested before its own descendants,
            // and the first match wins.
            if (VisualTreeHelper.GetChildrenCount(obj) > 0)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                    if (child != null && child is TChildItem)
                    {
                        return (TChildItem)child;
                    }

                    TChildItem childOfChild = FindVisualChild<TChildItem>(child);
                    if (childOfChild != null)
                    {
                        return childOfChild;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 设置学生信息
        /// </summary>
        public void SetStudentInfo(double scrollableHeight)
        {
            // scrollableHeight is the threshold below which the viewport is treated as needing a
            // fill. The scroll-change handler passes 100 and RefreshStudentVisibility passes 0.
            PapperAnswerResultViewModel vm = this.GetViewModel();
            if (vm == null)
            {
                return;
            }

            //若分组Listbox没有数据则仅加载一个学生高度
            double studentControlHeight = this.GetStudentControlHeight();
            if (studentControlHeight <= 0)
            {
                return;
            }

            //获取Listbox的列数
            var colsCount = Convert.ToInt32(Math.Truncate(this.albStuGroup.ActualWidth / 264));

            //获取ScrollViewer高度
            double scrollViewerHeight = this.aiScrollViewer.ViewportHeight;

            //计算数据高度
            double itemsHeight = 0;

            //若滚动条无滚动高度则首次加载数据
            if (this._isSelectStatus && this.aiScrollViewer.ScrollableHeight <= scrollableHeight)
            {
                // Because of short-circuiting, _tempGroupInfos[0] is read only when a group-name
                // click is pending.
                if (this._isGroupVisibility && vm._tempGroupInfos[0].groupId == this._groupId
                    && vm._tempGroupInfos[0].student4GroupList != null)
                {
                    var groupCount = 0;

                    //获取全部已经填充的行数
                    groupCount = vm._tempGroupInfos[0].student4GroupList.Where(o => o.status == vm.ChartSelectedItemID).ToList().Count();

                    if (vm.ChartSelectedItemID == EnumUtils.EnumToString(ParticipateStatus.InView))
                    {
                        // In the InView filter, submitted students also count, so the toggled
                        // group is drained for both statuses.
                        groupCount = vm._tempGroupInfos[0].student4GroupList.Where(o => o.status == vm.ChartSelectedItemID || o.status == EnumUtils.EnumToString(ParticipateStatus.Submit)).ToList().Count();
                    }

                    for (int i = 0; i < groupCount; i++)
                    {
                        vm.QueryStudentInfo(vm.ChartSelectedItemID, 1);
                    }
                }

                var num = 0;
                // QueryStudentInfo returning false ends the loop at once. Otherwise a row height
                // is added every colsCount successful additions, until the viewport plus 100 is
                // covered.
                while (itemsHeight < scrollViewerHeight + 100)
                {
                    vm.IsStopInsert = false;
                    bool isSuccess = vm.QueryStudentInfo(vm.ChartSelectedItemID, 1);
                    if (isSuccess)
                    {
                        num++;
                    }

                    if (!isSuccess)
                    {
                        break;
                    }

                    if (num % colsCount == 0)
                    {
                        itemsHeight = itemsHeight + studentControlHeight;
                    }
                }
            }

            // Chart-item mode runs the same fill loop, but only outside select status and with no
            // group click pending.
            if (!this._isSelectStatus && !this._isGroupVisibility && this._chartItemClick && this.aiScrollViewer.ScrollableHeight <= scrollableHeight)
            {
                var i = 0;
                while (itemsHeight < scrollViewerHeight + 100)
                {
                    vm.IsStopInsert = false;
                    bool isSuccess = vm.QueryStudentInfo(vm.ChartSelectedItemID, 1);
                    if (isSuccess)
                    {
                        i++;
                    }

                    if (!isSuccess)
                    {
                        break;
                    }

                    if (i % colsCount == 0)
                    {
                        itemsHeight = itemsHeight + studentControlHeight;
                    }
                }
            }

            // Reorders the students whenever a model and a measured card height exist, even if
            // neither loop added anything.
            vm.PaperStudentOrderBy();
        }

        /// <summary>
        /// 显示/隐藏没有提交学生
        /// </summary>
        public void RefreshStudentVisibility(bool isAutoRefresh)
        {
            DispatcherUtils.Invoke(
                () =>
                    {
                        PapperAnswerResultViewModel vm = this.GetViewModel();
                        if (vm == null)
                        {
                            return;
                        }

                        try
                        {
                            // A manual refresh collapses the cards when a chart item is selected,
                            // fills the view if nothing scrolls yet, and returns to the top.
                            if (!isAutoRefresh)
                            {
                                if (!string.IsNullOrEmpty(vm.ChartSelectedItemID))
                                {
                                    vm.SetStudentInfoCollapsed();
                                }

                                if (this.aiScrollViewer.ScrollableHeight <= 0)
                                {
                                    this.SetStudentInfo(0);
                                }

                                this.aiScrollViewer.ScrollToVerticalOffset(0);
                            }
                            else //若是自动刷新遍历出已经展开的这部分数据
                            {
                                // This return leaves only the lambda, so no reordering happens
                                // when no chart item is selected.
                                if (string.IsNullOrEmpty(vm.ChartSelectedItemID))
                                {
                                    return;
                                }

                                // An automatic refresh reapplies visibility group by group, so
                                // cards already expanded stay shown.
                                for (int i = 0; i < vm.PaperResult.groupInfoList.Count; i++)
                                {
                                    vm.SetSpecificGroupStudentVisibility(
                                        vm.PaperResult.groupInfoList[i].groupId);
                                }
                            }

                            vm.PaperStudentOrderBy();
                        }
                        catch
                        {
                            // Any failure here is absorbed by setting IsRefreshing on the view
                            // model.
                            vm.IsRefreshing = true;
                        }
                    });
        }

        #endregion 事件

        #region IResourceView 成员

        public System.Windows.Controls.UserControl GetUIObject() { return this; }
        public bool IsWinFormHostable() { return false; }

        public void SetViewModel(object viewModel)
        {
            // The button border is shown even when viewModel is not a PapperAnswerResultViewModel.
            this.BdBtnCtl.Visibility = Visibility.Visible;
            if (viewModel is PapperAnswerResultViewModel)
            {
                this.PaperResultViewModel = viewModel as PapperAnswerResultViewModel;
                // Registers the callback that SetSelectCtrlVisibility serves, and makes the same
                // model the DataContext, which ChkBtnChecked_OnClick falls back to.
                this.PaperResultViewModel.SetSelectStudentCtrlVisibility = this.SetSelectCtrlVisibility;
                this.DataContext = this.PaperResultViewModel;
            }
        }

        #endregion

        #region IDisposable 成员

        /// <summary>
        /// Dispose only forces a garbage collection.
        /// </summary>
        public void Dispose() { GC.Collect(); }

        #endregion
    }
}
