/*
 * Holds one group of the task toolbar: its type, whether it is checked and shown, its title and
 * its tasks, with every value stored through ModelBase's keyed GetValue and SetValue.
 */
using System.Collections.ObjectModel;
using AddinService.Interface.BusinessFramework;
using RalmeNix.JsonModel.Task.QueryTaskList;
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.CommonUIControl.Task
{
    public class TaskWithHeader : ModelBase
    {
        /// <summary>
        /// Compared as an integer with each task's sectionType when InitData files tasks into
        /// groups.
        /// </summary>
        public TaskNavigationEnum TaskType
        {
            get { return GetValue<TaskNavigationEnum>("TaskType"); }
            set { SetValue("TaskType", value); }
        }

        /// <summary>
        /// Set true by DeSelectOtherTask only on the group holding the selected task, and by
        /// AdjustHeaders on the first group when none is checked.
        /// </summary>
        public bool IsChecked
        {
            get { return GetValue<bool>("IsChecked"); }
            set { SetValue("IsChecked", value); }
        }

        //是否展示此类型的任务
        public bool IsShow
        {
            get { return GetValue<bool>("IsShow"); }
            set { SetValue("IsShow", value); }
        }

        public string Header
        {
            get { return GetValue<string>("Header"); }
            set { SetValue("Header", value); }
        }

        /// <summary>
        /// The whole collection can be swapped out, as SortExtendedTasksByTime does, so bindings
        /// must follow this property and not just one collection instance.
        /// </summary>
        public ObservableCollection<RalmeNix.JsonModel.Task.QueryTaskList.Task> Tasks
        {
            get { return GetValue<ObservableCollection<RalmeNix.JsonModel.Task.QueryTaskList.Task>>("Tasks"); }
            set { SetValue("Tasks", value); }
        }
    }
}
