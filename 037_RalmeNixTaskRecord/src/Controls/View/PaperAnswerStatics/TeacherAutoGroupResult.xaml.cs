/*
 * Shows the free-grouping result on the teacher side. On load it takes the group view model from
 * its DataContext and asks it to fetch the group record information. Clicking a group-name
 * checkbox collapses or reveals the student-info border inside the checkbox's enclosing Grid.
 */
using RalmeNix.TaskRecord.ViewModel.PaperAnswerStatics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using RalmeNix.UIResources.Controls;
using MelroRex.LaunchUtils;

namespace RalmeNix.TaskRecord.Controls.View.PaperAnswerStatics
{
    /// <summary>
    /// 教师端-自由分组-分组结果编辑
    /// </summary>
    public partial class TeacherAutoGroupResult : UserControl
    {
        public AutoGroupDetailViewModel AutoGroupDetailVm { get; set; }
        public TeacherAutoGroupResult()
        {
            InitializeComponent();
            Loaded+=AutoGroupDetail_Loaded;
        }

        void AutoGroupDetail_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is AutoGroupDetailViewModel)
            {
                AutoGroupDetailVm = this.DataContext as AutoGroupDetailViewModel;
                // The fetch runs on every Loaded event, so a control removed from and re-added to
                // the visual tree requests the data again.
                AutoGroupDetailVm.GetGroupRecordInfo();
            }
        }

        private void CheckBoxGroupName_OnClick(object sender, RoutedEventArgs e)
        {
            AiCheckBox aiCheckBox = sender as AiCheckBox;
            if (aiCheckBox == null) return;

            Grid parentGrid = VisualTreeUtils.GetParentObject<Grid>(aiCheckBox);
            if (parentGrid == null) return;
            Border bdStudentInfo = VisualTreeUtils.GetChildObject<Border>(parentGrid, "BdStudentInfo");
            if (bdStudentInfo == null) return; 
            // Only a true IsChecked hides the details; false and null both leave them visible.
            if (aiCheckBox.IsChecked == true)
            {
                bdStudentInfo.Visibility = Visibility.Collapsed;
            }
            else
            {
                bdStudentInfo.Visibility = Visibility.Visible;
            }
        }
    }
}
