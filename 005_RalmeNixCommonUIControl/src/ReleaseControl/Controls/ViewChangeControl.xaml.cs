/*
 * Shows a pair of radio buttons that switch a ReleaseCondition between group view and file view.
 * Assigning Task decides whether the control is visible and sets the buttons from IsFileView.
 * Checking a button writes the choice back to the same Task object.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.CommonUIControl.ReleaseControl.ServiceClass;

namespace RalmeNix.CommonUIControl.ReleaseControl.Controls
{
    /// <summary>
    /// ViewChangeControl.xaml 的交互逻辑
    /// </summary>
    public partial class ViewChangeControl : UserControl
    {
        public ViewChangeControl()
        {
            InitializeComponent();
        }

      
        public double VFontSize
        {
            get { return (double) GetValue(VFontSizeProperty); }
            set { SetValue(VFontSizeProperty, value); }
        }

        public static readonly DependencyProperty VFontSizeProperty =
            DependencyProperty.Register("VFontSize", typeof (double), typeof (ViewChangeControl),
                new PropertyMetadata(14.0));

    


        private static void TaskChanged( DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as ViewChangeControl;
            var newTask = e.NewValue as ReleaseCondition;
            if (ctrl != null && newTask != null)
            {
                // The control is visible only when the first group has a non-empty groupId and at
                // least one group has a resource. Null or empty Groups, or a first groupId of "",
                // collapse it, as do groups that all have null or empty Resources.
                bool groupResource = newTask.Groups != null && newTask.Groups.Count > 0 &&
                                     !string.IsNullOrEmpty(newTask.Groups[0].groupId);
                if ((newTask.Groups!=null&& newTask.Groups.Count >0 && newTask.Groups.All(g=>g.Resources == null || g.Resources.Count <1)) || !groupResource)
                {
                    ctrl.Visibility = Visibility.Collapsed;
                }
                else
                {
                    ctrl.Visibility = Visibility.Visible;
                }

                // Setting IsChecked raises the buttons' Checked handlers, which write the same
                // IsFileView value back, since Task already returns the new value here.
                ctrl.RbGroupView.IsChecked = !newTask.IsFileView;
                ctrl.RbFileView.IsChecked = newTask.IsFileView;
            }
        }

        public ReleaseCondition Task
        {
            get { return (ReleaseCondition) GetValue(TaskProperty); }
            set { SetValue(TaskProperty, value); }
        }

        /// <summary>
        /// The callback runs only when a different value is assigned. Changing Groups or IsFileView
        /// on the current object does not update visibility or the buttons.
        /// </summary>
        public static readonly DependencyProperty TaskProperty = DependencyProperty.Register("Task",
                                                                                             typeof (ReleaseCondition),
                                                                                             typeof (ViewChangeControl),
                                                                                             new PropertyMetadata(null,
                                                                                                 TaskChanged));

       

        private void GroupViewRb_OnChecked(object sender, RoutedEventArgs e)
        {
            // With no Task the choice is not stored anywhere.
            if (Task!=null)
            {
                Task.IsFileView = false;
            }
        }

        private void FileViewRb_OnChecked(object sender, RoutedEventArgs e)
        {
            if (Task!=null)
            {
                Task.IsFileView =true ;
            }
        }
    }
}
