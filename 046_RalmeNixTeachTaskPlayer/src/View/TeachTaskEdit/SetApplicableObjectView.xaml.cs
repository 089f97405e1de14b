/*
 * Code-behind for a view that chooses which classes, groups and students a child task applies to,
 * and which group resources are selected. The three-argument constructor creates a
 * SetApplicableObjectViewModel, passes it the task, category and activity time, and makes it the
 * DataContext. Each click handler takes the clicked element's bound item and forwards that item or
 * its ids to the view model. Only that constructor assigns the view model, so the handlers depend
 * on it having been used.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Enum.TeachTask;
using AddinService.Model.TeachTask;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TeachTaskPlayer.ViewModel.TeachTaskEdit;

namespace RalmeNix.TeachTaskPlayer.View.TeachTaskEdit
{
    /// <summary>
    /// SetApplicableObjectView.xaml 的交互逻辑
    /// </summary>
    public partial class SetApplicableObjectView
    {
        /// <summary>
        /// Assigned only in the three-argument constructor; the parameterless constructor leaves it
        /// null.
        /// </summary>
        private readonly SetApplicableObjectViewModel _setApplicableObjectViewModel;
        public SetApplicableObjectView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The window service is given to the view model before SetTaskInfo, and DataContext is
        /// assigned last, once the task data is in place.
        /// </summary>
        public SetApplicableObjectView(TeachChildTaskInfo teachChildTaskInfo, TeachTaskCategory teachTaskCategory, TaskActivityTimeInfo taskActivetyTimeInfo)
        {
            InitializeComponent();
            _setApplicableObjectViewModel = new SetApplicableObjectViewModel();
            _setApplicableObjectViewModel.OwnWindowService = new GetOwnWindowService(this);
            _setApplicableObjectViewModel.SetTaskInfo(teachChildTaskInfo, teachTaskCategory, taskActivetyTimeInfo);
            DataContext = _setApplicableObjectViewModel;
        }

        /// <summary>
        /// Clicking a class header passes the bound TeachTaskClassInfo to the view model to set its
        /// expanded state.
        /// </summary>
        private void BdClassTitle_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var border = sender as Border;
            if (border == null)
            {
                return;
            }
            var classInfo = border.DataContext as TeachTaskClassInfo;
            if (classInfo == null)
            {
                return;
            }
            _setApplicableObjectViewModel.SetClassExpand(classInfo);
        }

        /// <summary>
        /// Passes the view's Loaded event on to the view model.
        /// </summary>
        private void SetApplicableObjectView_OnLoaded(object sender, RoutedEventArgs e)
        {
            _setApplicableObjectViewModel.Loaded();
        }

        /// <summary>
        /// A student checkbox reports only its ClassId, so the view model re-checks the selection
        /// state of that whole class.
        /// </summary>
        private void CbStudent_OnClick(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            if (checkbox == null)
            {
                return;
            }
            var student = checkbox.DataContext as TeachTaskStudentInfo;
            if (student == null)
            {
                return;
            }
            _setApplicableObjectViewModel.CheckSelectedInfo(student.ClassId);
        }

        /// <summary>
        /// Group select-all passes the class and group ids with the new state. An indeterminate
        /// (null) IsChecked counts as unchecked.
        /// </summary>
        private void CbGroupSelectedAll_OnClick(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            if (checkbox == null)
            {
                return;
            }
            var group = checkbox.DataContext as TeachTaskGroupInfo;
            if (group == null)
            {
                return;
            }
            var isCheck = checkbox.IsChecked != null && checkbox.IsChecked.Value;
            _setApplicableObjectViewModel.SetGroupSelected(group.ClassId, group.GroupId, isCheck);
        }

        /// <summary>
        /// A single group checkbox, like a student one, only triggers a re-check of its class's
        /// selection.
        /// </summary>
        private void CbGroupSelected_OnClick(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            if (checkbox == null)
            {
                return;
            }
            var group = checkbox.DataContext as TeachTaskGroupInfo;
            if (group == null)
            {
                return;
            }
            _setApplicableObjectViewModel.CheckSelectedInfo(group.ClassId);
        }

        /// <summary>
        /// Class select-all passes the class id with the new state; null IsChecked counts as
        /// unchecked.
        /// </summary>
        private void CbClassSelectedAll_OnClick(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            if (checkbox == null)
            {
                return;
            }
            var classInfo = checkbox.DataContext as TeachTaskClassInfo;
            if (classInfo == null)
            {
                return;
            }
            var isCheck = checkbox.IsChecked != null && checkbox.IsChecked.Value;
            _setApplicableObjectViewModel.SetClassSelected(classInfo.ClassId, isCheck);
        }

        /// <summary>
        /// Passes the clicked TaskFileInfo to the view model to update that resource's selection.
        /// </summary>
        private void CbGropuReource_OnClick(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            if (checkbox == null)
            {
                return;
            }
            var fileInfo = checkbox.DataContext as TaskFileInfo;
            if (fileInfo == null)
            {
                return;
            }
            _setApplicableObjectViewModel.SetResourceSelected(fileInfo);
        }

        /// <summary>
        /// The group-resource checkbox always selects the class, passing true regardless of the
        /// checkbox's own state.
        /// </summary>
        private void CbIsGroupResource_OnClick(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            if (checkbox == null)
            {
                return;
            }
            var classInfo = checkbox.DataContext as TeachTaskClassInfo;
            if (classInfo == null)
            {
                return;
            }
            _setApplicableObjectViewModel.SetClassSelected(classInfo.ClassId,true);
        }

        /// <summary>
        /// Wired to Checked, so only checking the toggle calls ExpanderClass; unchecking does not
        /// reach the view model through this handler.
        /// </summary>
        private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {
            var toggleButton = sender as System.Windows.Controls.Primitives.ToggleButton;
            if (toggleButton == null)
            {
                return;
            }
            var classInfo = toggleButton.DataContext as TeachTaskClassInfo;
            if (classInfo == null)
            {
                return;
            }
            _setApplicableObjectViewModel.ExpanderClass(classInfo);
        }
    }
}
