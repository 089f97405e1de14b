/*
 * Routed event data for a picked task item. Task here is the task-list JSON model type, not
 * System.Threading.Tasks.Task.
 */
using RalmeNix.JsonModel.Task.QueryTaskList;
using System;
using System.Windows;

namespace AddinService.EventArgs.CommonUIControl
{
    public class TaskItemSelectArgs : RoutedEventArgs
    {
        /// <summary>
        /// 式样的任务
        /// </summary>
        public Task TaskInfo { get; set; }

        public int ChildIndex { get; set; }

        public TaskItemSelectArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }
    }
}
