/*
 * Routed event data for a chosen task header, holding its text and TaskNavigationEnum type.
 */
using AddinService.Interface.BusinessFramework;
using System;
using System.Windows;

namespace AddinService.EventArgs.CommonUIControl
{
    public class TaskHeaderSelectArgs : RoutedEventArgs
    {
        /// <summary>
        /// 选中的标题
        /// </summary>
        public string Header { get; set; }

        /// <summary>
        /// 选中标题的类型
        /// </summary>
        public TaskNavigationEnum TaskType { get; set; }

        /// <summary>
        /// Passes the routed event and source to RoutedEventArgs so WPF can route this instance.
        /// </summary>
        public TaskHeaderSelectArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {

        }
    }
}
