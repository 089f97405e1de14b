/*
 * Opens a result viewer for one student's objective-question answer when a student tile is
 * clicked, and gives those tiles a hover highlight. The click handler reads the clicked Border's
 * UserAnswerInfo and gets the PaperStaticViewModelBase from the enclosing StudentAnswerDetailCtrl.
 * It then packs the student, the answer statistics and the full student list into a
 * StudentAnswerParam. That parameter goes with a ResourceInfo of hot type ObjectivityResult,
 * either to a modal player dialog or to the teach-center service, depending on the add-in
 * environment.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using static AddinService.Interface.CoreService;
using AddinService.Model.Paper;
using AddinService.Model.Resource;
using RalmeNix.Core;
using RalmeNix.JsonModel.Paper.QuestionAnswerStats;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using MelroRex.LaunchUtils;
using MelroRex.LaunchUtils;

namespace RalmeNix.CommonUIControl.QuestionControl.Controls
{
    /// <summary>
    /// ObjectivityAnswerCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class ObjectivityAnswerCtrl : UserControl
    {
        public ObjectivityAnswerCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 鼠标单击-查看学生作答详情(单学生)
        /// </summary>
        private void GdStudentAnswer_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var popControl = sender as Border;
            if (popControl == null) return;
            // Each student tile is bound to a UserAnswerInfo, and a tile bound to anything else is
            // ignored.
            var userAnswerInfo = popControl.DataContext as GetQuestionAnswerStatsResp.UserAnswerInfo;
            if (userAnswerInfo == null) return;

            //得到StudentAnswerDetailCtrl控件
            var uc = VisualTreeUtils.GetParentObject<UserControl>(this, "StudentAnswerDetailCtrl");
            if (uc == null) return;

            var pvm = uc.DataContext as PaperStaticViewModelBase;
            if (pvm == null) return;

            var answerParam = new StudentAnswerParam { UserAnswerInfo = userAnswerInfo };
            // Copies the sequence numbers from the question detail into the view model's own
            // QuestionAnswerStatsResp before it is handed on. Only the first child question gets a
            // sequence, and only when both child lists are non-empty.
            if(pvm.QuestionDetail != null&&pvm.QuestionAnswerStatsResp!=null
                &&pvm.QuestionAnswerStatsResp.question!=null)
            {
                pvm.QuestionAnswerStatsResp.question.questionSequence = pvm.QuestionDetail.questionsequence;
                if(pvm.QuestionDetail.childquestionlist!=null
                    && pvm.QuestionDetail.childquestionlist.Any()
                    && pvm.QuestionAnswerStatsResp.question.childQuestionList!=null
                    && pvm.QuestionAnswerStatsResp.question.childQuestionList.Any())
                {
                    pvm.QuestionAnswerStatsResp.question.childQuestionList[0].questionSequence = pvm.QuestionDetail.childquestionlist[0].sequenceno;
                }
            }
            answerParam.AnswerStatsResp = pvm.QuestionAnswerStatsResp;
            answerParam.UserAnswerInfoList = pvm.UserAnswerInfoList;

            // With an empty Uri and FileExtension and IsStream false, no file is named, so the
            // viewer's data is the StudentAnswerParam passed alongside this info.
            var info = new ResourceInfo
            {
                Title = "作答结果---" + userAnswerInfo.userName,
                AuthorId = "",
                EncryptInfo = new ResourceEncryptInfo { EncryptState = ResourceEncryptStatus.GetNotDecryption() },
                ResourceDetails = null,
                TypeInfo = new ResourceTypeInfo { FileExtension = "", TypeHot = AddinService.Enum.Resource.HotType.ObjectivityResult },
                UriInfo = new ResourceUriInfo { IsStream = false, Uri = "" },
                ShowType = AddinService.Enum.Resource.ResourceShowType.InnerOpen,
                UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.StandardClientMode
            };

            var window = Window.GetWindow(this);
            var environment = ContextService.AddInDataCtx.Environment;
            // In standard client mode the loader is shown as a dialog owned by the window holding
            // this control; in any other environment the teach-center service opens it with the
            // OuterOpen joint.
            if (environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.StandardClientMode)
            {
                PlayerFactory
                    .GetResourceLoader(info, AddinService.Enum.ResourcePlayer.ResourceEnvironment.StandardClientMode,
                        AddinService.Enum.Resource.ResourceShowType.InnerOpen, answerParam)
                    .ShowAsDialog(window, AddinService.Enum.ResourcePlayer.ResourceJoint.InnerOpen);
            }
            else
            {
                CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>(null).LoadMedia(
                    info, AddinService.Enum.Resource.ResourceShowType.InnerOpen, answerParam,
                    AddinService.Enum.ResourcePlayer.ResourceJoint.OuterOpen);
            }
        }

        /// <summary>
        /// 鼠标移动到学生头像上
        /// </summary>
        private void BorderWhole_OnMouseEnter(object sender, MouseEventArgs e)
        {
            var popControl = sender as Border;
            if (popControl == null) return;

            // The hover colour is RGB 141,188,230, and the name text turns white on top of it.
            var setColor = new SolidColorBrush(System.Windows.Media.Color.FromRgb(141, 188, 230));
            popControl.Background = setColor;
            popControl.BorderBrush = setColor;

            // The name block is found by the name TbUserName inside the tile; a tile without it
            // only changes its background and border.
            var tbUserName = VisualTreeUtils.GetChildObject<UIResources.Controls.AiTextBlock>(popControl, "TbUserName");
            if (tbUserName != null)
            {
                tbUserName.Foreground = new SolidColorBrush(Colors.White);
            }

        }

        /// <summary>
        /// 鼠标离开学生头像
        /// </summary>
        private void BorderWhole_OnMouseLeave(object sender, MouseEventArgs e)
        {
            var popControl = sender as Border;
            if (popControl == null) return;

            // TryFindResource gives null for a missing key, and the as cast gives null for a
            // resource that is not a SolidColorBrush, so either case sets the property to null
            // instead of throwing.
            popControl.Background = Application.Current.TryFindResource("BackMainBrush") as SolidColorBrush;
            popControl.BorderBrush = Application.Current.TryFindResource("BorderMainBrush") as SolidColorBrush;

            var tbUserName = VisualTreeUtils.GetChildObject<UIResources.Controls.AiTextBlock>(popControl, "TbUserName");
            if (tbUserName != null)
            {
                tbUserName.Foreground = Application.Current.TryFindResource("TextBlackBrush") as SolidColorBrush;
            }
        }

    }
}
