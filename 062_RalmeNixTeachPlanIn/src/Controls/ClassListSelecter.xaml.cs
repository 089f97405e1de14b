/*
 * Shows a list of teaching records for the user to pick from. Clicking a record's button stores
 * that record's data context in the control's Tag and closes the hosting window, so the choice can
 * be read from Tag once the window has closed.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using RalmeNix.JsonModel.LessonPackage.GetTeachRecordList;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using GongSolutions.Wpf.DragDrop;

namespace RalmeNix.TeachPlanIn.Controls
{
    /// <summary>
    /// ClassListSelecter.xaml 的交互逻辑
    /// </summary>
    public partial class ClassListSelecter : UserControl
    {
        public List<TeachingRecord> ClassList { get; set; }
        public ClassListSelecter(List<TeachingRecord> classList)
        {
            ClassList = classList;
            InitializeComponent();
        }
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            AiButton aibtn = sender as AiButton;
            if (aibtn != null)
            {
                this.Tag = aibtn.DataContext;
            }
            // The window is closed even when no record was captured, in which case Tag keeps its
            // earlier value.
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                window.Close();
            }
        }
    }
}
