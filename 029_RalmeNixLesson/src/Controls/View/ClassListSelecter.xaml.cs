/*
 * Shows a list of TaskSuitClass items. A button click stores the clicked item in Tag and closes
 * the hosting window, so the caller reads Tag after the window closes.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using RalmeNix.JsonModel.Task.CommonModel;
using RalmeNix.LaunchMVVM.ViewModel;

namespace RalmeNix.Lesson.Controls.View
{
    /// <summary>
    /// ClassListSelecter.xaml 的交互逻辑
    /// </summary>
    public partial class ClassListSelecter : UserControl
    {
        public List<TaskSuitClass> ClassList { get;set; }
        public ClassListSelecter(List<TaskSuitClass> classList)
        {
            // ClassList raises no change notification, so the list has to be supplied here rather
            // than replaced later.
            ClassList = classList;
            InitializeComponent();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            var button = sender as UIResources.Controls.AiButton;
            // If the sender is not an AiButton, Tag keeps its previous value, and the window is
            // closed either way.
            if (button != null) Tag = button.DataContext;
            var parent = Window.GetWindow(this);
            if (parent != null) parent.Close(); //也可关闭父级窗体
        }
    }
}
