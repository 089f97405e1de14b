/*
 * Code-behind for a tile showing one student's subjective answer. Clicking a tile looks up the
 * enclosing StudentAnswerDetailCtrl and takes its PaperStaticViewModelBase. It copies question
 * sequence numbers into the shared stats response and opens the answer in a dialog. The dialog
 * gets the student's answer, the stats response and the current list. In the teacher environment
 * the player loader shows a modal dialog over this window; otherwise the teach center service
 * loads it. Hover handlers swap the tile colour.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using AddinService.Model.Paper;
using AddinService.Model.Resource;
using AddinService.Message;
using RalmeNix.JsonModel.Paper.QuestionAnswerStats;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.Command;
using MelroRex.LaunchUtils;
using AddinService;
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceFlow;
using static AddinService.Interface.CoreService;

namespace RalmeNix.CommonUIControl.QuestionControl.Controls
{
    /// <summary>
    /// SubjectivityAnswerCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class SubjectivityAnswerCtrl : UserControl
    {
        public SubjectivityAnswerCtrl()
        {
            InitializeComponent();
        }

        private void GdStudentAnswer_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var sP = sender as Border;
            if (sP == null) return;
            var userAnswerInfo = sP.DataContext as GetQuestionAnswerStatsResp.UserAnswerInfo;
            if (userAnswerInfo == null) return;

            // Relies on being hosted inside a UserControl named StudentAnswerDetailCtrl; anywhere
            // else the click does nothing.
            var usrCtrl = VisualTreeUtils.GetParentObject<UserControl>(this, "StudentAnswerDetailCtrl");
            if (usrCtrl == null) return;
            var paperStatic = usrCtrl.DataContext as PaperStaticViewModelBase;
            if (paperStatic == null) return;
            var studentAnswerParam = new StudentAnswerParam { UserAnswerInfo = userAnswerInfo };

            // Writes the question's sequence, and the first child's sequence number, into the
            // shared stats response, so the dialog shows the numbering from the question detail.
            // Later children keep their own values.
            if (paperStatic.QuestionDetail != null && paperStatic.QuestionAnswerStatsResp != null && paperStatic.QuestionAnswerStatsResp.question != null)
            {
                paperStatic.QuestionAnswerStatsResp.question.questionSequence = paperStatic.QuestionDetail.questionsequence;
                if ((paperStatic.QuestionDetail.childquestionlist != null) && (paperStatic.QuestionDetail.childquestionlist.Any()) && (paperStatic.QuestionAnswerStatsResp.question.childQuestionList != null) && paperStatic.QuestionAnswerStatsResp.question.childQuestionList.Any())
                {
                    paperStatic.QuestionAnswerStatsResp.question.childQuestionList[0].questionSequence = paperStatic.QuestionDetail.childquestionlist[0].sequenceno;
                }
            }

            studentAnswerParam.AnswerStatsResp = paperStatic.QuestionAnswerStatsResp;
            studentAnswerParam.UserAnswerInfoList = paperStatic.UserAnswerInfoList;//同分类的其他作业完成信息

            // The dialog carries no file, URI or details of its own; all data travels in
            // studentAnswerParam, and only the title names the student.
            var resInfo = new ResourceInfo
            {
                Title = "作答结果---" + userAnswerInfo.userName,
                AuthorId = "",
                EncryptInfo = new ResourceEncryptInfo
                {
                    EncryptState = ResourceEncryptStatus.GetNotDecryption()
                },
                ResourceDetails = null,
                TypeInfo = new ResourceTypeInfo
                {
                    FileExtension = "",
                    TypeHot = HotType.Class,
                },
                UriInfo = new ResourceUriInfo
                {
                    IsStream = false,
                    Uri = ""
                },
                ShowType = ResourceShowType.Dialog,
                UsageEnvironment = ResourceEnvironment.Teacher
            };
            // The owner window for the modal dialog; the dialog is centred via
            // ResourceJoint.MiddlePreview.
            var window = Window.GetWindow(this);
            // The branch follows the running environment from the context, even though resInfo
            // itself is always marked Teacher.
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Teacher)
            {
                PlayerFactory.GetResourceLoader(resInfo,ResourceEnvironment.Teacher,
                    ResourceShowType.Dialog, studentAnswerParam,ResourceFlowEnum.CheckHomeWorkAddIn).ShowAsDialog(window, ResourceJoint.MiddlePreview);
            }
            else
            {
                CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>()
                    .LoadMedia(resInfo, ResourceShowType.Dialog, studentAnswerParam, ResourceJoint.Auxiliary);
            }
        }

        private void BorderWhole_OnMouseEnter(object sender, MouseEventArgs e)
        {
            var border = sender as Border;
            if (border == null) return;
            // Background and border get the same brush so the edge blends into the highlight; a
            // new brush is made on each event.
            var brush = new SolidColorBrush(Color.FromRgb(112, 197, 245));
            border.Background = brush;
            border.BorderBrush = brush;
        }

        private void BorderWhole_OnMouseLeave(object sender, MouseEventArgs e)
        {
            var border = sender as Border;
            if (border == null) return;
            // Restores the resting colour, a darker shade than the hover highlight.
            var brush = new SolidColorBrush(Color.FromRgb(95, 173, 218));
            border.Background = brush;
            border.BorderBrush = brush;
        }
    }
}
