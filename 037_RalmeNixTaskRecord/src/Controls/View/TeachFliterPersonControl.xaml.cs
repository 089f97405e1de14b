/*
 * Runs a person-filter panel bound to a TopicViewModel. Group check boxes update the view model
 * through GetGroupStudent and student check boxes through SetUnGroup. After each change,
 * SetAllClassCheck folds the students' IsChecked flags into a three-state IsSelected for each
 * group and a three-state cboAllClass value. Checking or unchecking cboAllClass applies that state
 * to every group. The filter button sends MSG_TOPICFILTERPERSON through the core messenger and
 * then closes. Two further buttons only close. Closing here only raises CloseEvent, since this
 * control has no close callback.
 */
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourcePlayer.Base;
using AddinService.Message;
using RalmeNix.Core;
using RalmeNix.JsonModel;
using RalmeNix.TaskRecord.ViewModel;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.TaskRecord.Controls.View
{
    using Topic = RalmeNix.JsonModel.Topic;
    /// <summary>
    /// TeachFliterPersonControl.xaml 的交互逻辑
    /// </summary>
    public partial class TeachFliterPersonControl : UserControl, IResourceClose
    {
        public TeachFliterPersonControl()
        {
            InitializeComponent();
        }

        private void TeachFliterPersonControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is TopicViewModel)
            {
                var viewModel = this.DataContext as TopicViewModel;
                // The border is collapsed when there are fewer than two groups; for example, 0 or
                // 1 group gives Collapsed, while 2 gives Visible and triggers the summary.
                border.Visibility = viewModel.CurTaskGroupList.Count < 2 ? Visibility.Collapsed : Visibility.Visible;
                if (border.Visibility == Visibility.Visible)
                {
                    SetAllClassCheck();
                }
            }
        }
        private void Group_OnChecked(object sender, RoutedEventArgs e)
        {
            if (sender is CheckBox)
            {
                var obj = sender as CheckBox;
                // An indeterminate click is normalised to unchecked before the value is copied
                // into the group.
                if (!obj.IsChecked.HasValue)
                    obj.IsChecked = false;

                if (this.DataContext is TopicViewModel && obj.DataContext is Topic.groupInfo)
                {
                    var group = obj.DataContext as Topic.groupInfo;
                    // The cast is safe because the line above has replaced null with false.
                    group.IsChecked = obj.IsChecked != null && ((bool)obj.IsChecked);

                    var viewModel = this.DataContext as TopicViewModel;
                    viewModel.GetGroupStudent(group);
                }
                // While the border is collapsed the summary is left untouched.
                if (border.Visibility == Visibility.Visible)
                {
                    SetAllClassCheck();
                }
            }
        }

        private void Stu_OnChecked(object sender, RoutedEventArgs e)
        {
            if (sender is CheckBox)
            {
                var obj = sender as CheckBox;
                if (this.DataContext is TopicViewModel && obj.DataContext is Topic.studentInfo)
                {
                    var viewModel = this.DataContext as TopicViewModel;
                    // SetUnGroup receives the student bound to the box; the summary below is
                    // recomputed even when the border is collapsed.
                    viewModel.SetUnGroup(obj.DataContext as Topic.studentInfo);
                }
                if (this.DataContext is TopicViewModel)
                {
                    SetAllClassCheck();
                }
            }
        }

        private void cboAllClass_Checked(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is TopicViewModel)
            {

                var viewModel = this.DataContext as TopicViewModel;
                // The same IsChecked value is written to every group, each followed by its own
                // GetGroupStudent call.
                foreach (var var in viewModel.CurTaskGroupList)
                {
                    var.IsChecked = true;
                    viewModel.GetGroupStudent(var);
                }
            }
        }

        private void cboAllClass_Unchecked(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is TopicViewModel)
            {
                var viewModel = this.DataContext as TopicViewModel;
                foreach (var var in viewModel.CurTaskGroupList)
                {
                    var.IsChecked = false;

                    viewModel.GetGroupStudent(var);
                }
            }
        }

        private void SetAllClassCheck()
        {
            if (this.DataContext is TopicViewModel)
            {
                var viewModel = this.DataContext as TopicViewModel;

                // First pass: each group's IsSelected becomes true when every student is checked,
                // false when none is, and null otherwise. For example, 1 of 4 checked gives null,
                // and an empty list gives true. A group whose list is null keeps its previous
                // value.
                foreach (var var in viewModel.CurTaskGroupList)
                {
                    if (var != null)
                    {
                        if (var.student4GroupList != null)
                        {
                            if (var.student4GroupList.All(o => o.IsChecked))
                            {
                                var.IsSelected = true;
                            }
                            else if (var.student4GroupList.All(o => !o.IsChecked))
                            {
                                var.IsSelected = false;
                            }
                            else
                            {
                                var.IsSelected = null;
                            }
                        }
                    }
                }

                int trueCount = 0;
                int falseCount = 0;
                // Second pass counts groups that are fully on and fully off; null groups count
                // toward neither.
                foreach (var var in viewModel.CurTaskGroupList)
                {
                    if (var.IsSelected == true)
                    {
                        trueCount++;
                    }
                    else if (var.IsSelected == false)
                    {
                        falseCount++;
                    }
                }
                // For example, 4 groups all true give checked, and 4 all false give unchecked. Any
                // mix, or an empty list where both counts are 0, gives indeterminate.
                if (trueCount > 0 && trueCount == viewModel.CurTaskGroupList.Count)
                {
                    // Setting IsChecked from code raises the box's Checked or Unchecked event in
                    // WPF, as a click would.
                    cboAllClass.IsChecked = true;
                }
                else if (falseCount > 0 && falseCount == viewModel.CurTaskGroupList.Count)
                {
                    cboAllClass.IsChecked = false;
                }
                else
                {
                    cboAllClass.IsChecked = null;
                }
            }
        }

        private void Filter_OnClick(object sender, RoutedEventArgs e)
        {
            // The filter message is broadcast first, then the panel closes.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_TOPICFILTERPERSON);
            Close();
        }
        protected virtual void OnCloseEvent()
        {
            // A local copy of the delegate is taken so that a concurrent unsubscribe cannot null
            // it between the check and the call.
            CloseEventHandler handler = CloseEvent;
            if (handler != null) handler(this);
        }

        public event CloseEventHandler CloseEvent;

        public void Closing(object sender, CancelEventArgs e)
        {
        }

        public void Dispose()
        {
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Shared by all three buttons; it only raises CloseEvent.
        /// </summary>
        private void Close()
        {
            OnCloseEvent();
        }
    }
}
