/*
 * Shows the task list for the "more tasks" entry: each load builds a MoreTask navigation with a
 * localized name, creates a TaskListView, initializes its model with the current lesson package
 * and places it in contentPresenter.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using AddinService.Interface.BusinessFramework;
using RalmeNix.GlobalLanguage;
using RalmeNix.Lesson.Controls.ViewModel;
using RalmeNix.Lesson.Service;
using MelroRex.LaunchUtils;

namespace RalmeNix.Lesson.Controls.View
{
    /// <summary>
    /// 更多任务
    /// </summary>
    public partial class MoreTaskControl
	{
	    public MoreTaskControl()
	    {
	        InitializeComponent();
	        
	    }

        private void MoreTaskControl_OnLoaded(object sender, RoutedEventArgs e)
	    {
            
            var taskNav = new TaskNavigation { name = LanguageFactory.GetStringByKey("GlobalLanguage_MoreTask"), key = TaskNavigationEnum.MoreTask, isEnable = "0" };
            
            var taskView = new TaskListView(taskNav);
            // The negative top margin shifts the list 45 units upward.
            taskView.Margin = new Thickness(30, -45, 20, 0);
            var taskViewModel = taskView.DataContext as TaskListViewModel;
              // Initialization is skipped when the view's DataContext is not a TaskListViewModel.
              if(taskViewModel != null)
                taskViewModel.InitData(ContextService.AddInDataCtx.CurrentLessonPackage, taskNav);
            contentPresenter.Content = taskView;
        }

	    private void CloseBtn_OnClick(object sender, RoutedEventArgs e)
	    {
            var ancestor = MelroRex.LaunchUtils.VisualTreeUtils.GetAncestor<Window>(this);

            // Nothing closes when the control has no Window ancestor.
            if (ancestor != null)
            {
                ancestor.Close();
            }
	    }
	}
}
