/*
 * Opens a student's submitted snapshot when it is clicked: a single left click builds a message
 * report from the bound task result and hands it to the teaching center service to load on the
 * current page.
 */
using AddinService.Enum.Resource;
using AddinService.Interface.TeachCenter;
using AddinService.Model.Ratio;
using RalmeNix.Core;
using RalmeNix.JsonModel.PushResource.GetContentPutAnswer;
using MelroRex.LaunchUtils;
using AddinService.Enum.ResourcePlayer;
using System.Windows;
using System.Windows.Input;

namespace RalmeNix.ResourcePush.Control
{
    /// <summary>
    /// PictrueSnapShotControl.xaml 的交互逻辑
    /// </summary>
    public partial class PictrueSnapShotControl
    {
        #region 依赖属性

        public static readonly DependencyProperty ControlDataContentProperty =
            DependencyProperty.Register("ControlDataContent", typeof(TaskResultModel), typeof(PictrueSnapShotControl), new PropertyMetadata(null));

        public TaskResultModel ControlDataContent
        {

            get { return (TaskResultModel)GetValue(ControlDataContentProperty); }
            set { SetValue(ControlDataContentProperty, value); }
        }
        #endregion
        public PictrueSnapShotControl()
        {
            InitializeComponent();
        }
        private void UIElement_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only a click count of 1 acts, so the second click of a double click does nothing.
            if (e.ClickCount == 1)
            {
                // The snapshot URL goes in as the answer, and the report is marked as
                // participating with "1".
                MessageReport report = new MessageReport
                {
                    UserAnswer = ControlDataContent.SnapShotUrl,
                    studentId = ControlDataContent.studentId,
                    studentName = ControlDataContent.studentName,
                    isParticipate = "1"
                };
                string ext = FileUtils.GetFileExtNonePoint(report.userAnswer);
                // An answer whose extension comes back empty is not sent to the service.
                if (string.IsNullOrEmpty(ext))
                {
                    return;
                }
                #region 课堂

                // The report is loaded as a pushed resource at local level and shown on the
                // current page, with null as the third argument.
                RalmeNix.Core.CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(
                            report
                            , ResourceShowType.CurrentPage,null, ResourceJoint.PushResource, ResourceLevel.Local);

                #endregion
            }

        }

    }
}
