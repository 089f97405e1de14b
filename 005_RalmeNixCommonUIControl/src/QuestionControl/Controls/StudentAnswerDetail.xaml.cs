/*
 * Code-behind for a control that shows per-student answer statistics for one question. Checking
 * CheckBoxClass, or loading with IsExpand set, builds a GetQuestionAnswerStatsReq from the
 * StaticParamBase in Tag and from QuestionDetail, then calls the JSON data service. On success,
 * the callback wraps the response in a new PaperStaticViewModelBase, makes it the DataContext and
 * selects the wrong-answer filter. The four status radio buttons and the per-blank radio buttons
 * then narrow the list through the view model. While loaded, the control listens for a refresh
 * message that either empties the list or reloads it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using AddinService.Model.Paper;
using AddinService.Model.Resource;
using RalmeNix.Core;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Paper.QuestionAnswerStats;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.LaunchMVVM.Command;
using AddinService;
using RalmeNix.BusinessCommon;
using AddinService.Message;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.CommonUIControl.QuestionControl.Controls
{
    /// <summary>
    /// StudentAnswerDetail.xaml 的交互逻辑
    /// </summary>
    public partial class StudentAnswerDetail : UserControl
    {
        /// <summary>
        /// A GUID generated per instance, distinct from the status-button group, so the
        /// template-generated blank buttons exclude only each other within this instance.
        /// </summary>
        private readonly string _blankRadioGroupName;

        /// <summary>
        /// Read on Loaded; when true, the checkbox handler runs immediately, so the panel follows
        /// CheckBoxClass's current IsChecked without a click.
        /// </summary>
        public static readonly DependencyProperty IsExpandProperty = DependencyProperty.Register("IsExpand", typeof(bool), typeof(StudentAnswerDetail));

        public bool IsExpand
        {
            get { return (bool)this.GetValue(IsExpandProperty); }
            set { this.SetValue(IsExpandProperty, value); }
        }

        /// <summary>
        /// Must be set before the stats are requested; the request takes ParentQuestionId and
        /// questionid from it and is skipped while it is null.
        /// </summary>
        public GetQuestionDetailResp.Question QuestionDetail { get; set; }

        public StudentAnswerDetail()
        {
            InitializeComponent();
            // One GUID shared by the four status radio buttons keeps them mutually exclusive among
            // themselves, while staying separate from other instances and from the blank buttons.
            var random = Guid.NewGuid().ToString();
            AiRadRight.GroupName = random;
            AiRadWrong.GroupName = random;
            AiRadUnApproved.GroupName = random;
            AiRadUnSubmit.GroupName = random;
            _blankRadioGroupName = Guid.NewGuid().ToString();
            // A placeholder view model, so bindings have a context before any stats arrive.
            DataContext = new PaperStaticViewModelBase { QuestionDetail = QuestionDetail };

        }

        /// <summary>
        /// Handler for the refresh message. DataContext is cleared first so bindings detach. With
        /// the checkbox unchecked, the status buttons are reset, the list is replaced with an empty
        /// one, and the context is restored at the end. With it checked, a new request starts and
        /// the method returns without restoring; the callback installs a fresh view model. If
        /// DataContext was not a PaperStaticViewModelBase, it stays null.
        /// </summary>
        public void RefreshStudentAnswerDetailStatus()
        {
            var studentAnswerDetail = DataContext as PaperStaticViewModelBase;
            DataContext = null;
            if (studentAnswerDetail != null)
            {
                if (CheckBoxClass.IsChecked != true)
                {
                    AiRadRight.IsChecked = false;
                    AiRadWrong.IsChecked = false;
                    AiRadUnApproved.IsChecked = false;
                    AiRadUnSubmit.IsChecked = false;
                    studentAnswerDetail.UserAnswerInfoList = new System.Collections.ObjectModel.ObservableCollection<GetQuestionAnswerStatsResp.UserAnswerInfo>();
                    studentAnswerDetail.UserAnswerInfoList.Clear();
                }
                else
                {
                    CheckBoxClass_OnClick(CheckBoxClass, null);
                    AiRadWrong.IsChecked = true;
                    if (studentAnswerDetail.QuestionDetail == null) return;
                    studentAnswerDetail.AiRadCommandComplate("WrongAll");
                    return;
                }
            }
            DataContext = studentAnswerDetail;

        }

        /// <summary>
        /// Called by the UI and also directly from Loaded and the refresh handler with a null
        /// event; only sender is used. Unchecking hides StuGroupRight and clears the wrong filter.
        /// Checking shows the panel, but no request is sent when Tag is not a StaticParamBase or
        /// QuestionDetail is null.
        /// </summary>
        private void CheckBoxClass_OnClick(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as AiCheckBox;
            if (checkBox == null) return;
            if (checkBox.IsChecked == false)
            {
                StuGroupRight.Visibility = Visibility.Collapsed;
                AiRadWrong.IsChecked = false;
            }
            else
            {
                StuGroupRight.Visibility = Visibility.Visible;
                var paperStatic = Tag as StaticParamBase;
                if (paperStatic == null) return;
                if (QuestionDetail == null)
                    return;
                // contenttype falls back to "2" when the source gives none.
                var query = new GetQuestionAnswerStatsReq
                {
                    parentQuestionId = QuestionDetail.ParentQuestionId,
                    questionId = QuestionDetail.questionid,
                    classId = paperStatic.ClassId,
                    publishId = paperStatic.PublishId,
                    contenttype = paperStatic.ContentType ?? "2"
                };
                // Workbook records send type "1" and montage records type "3"; any other source
                // leaves type at the request's default.
                var msgType = paperStatic.SourceType;
                if (Equals(msgType, EnumUtils.EnumToString(RecordTypeEnum.WorkbookRecord)))
                    query.type = "1";
                else if (Equals(msgType, EnumUtils.EnumToString(RecordTypeEnum.MontageRecord)))
                    query.type = "3";

                var service =
                    BusinessLaunchCommonFactory.GetInstance()
                                                 .GetJsonDataService<GetQuestionAnswerStatsReq,GetQuestionAnswerStatsResp>();
                service.GetJsonData(query, GetQuestionAnswerStatsCallback, true);
            }
        }

        /// <summary>
        /// 获取做题信息回调
        /// </summary>
        private void GetQuestionAnswerStatsCallback(bool isSuccess, GetQuestionAnswerStatsResp resp, Exception arg3)
        {
            // On failure nothing changes: the current DataContext stays and the exception is not
            // inspected.
            if (isSuccess)
            {
                // The UI work is marshalled to the dispatcher because it sets DataContext and
                // radio button state.
                DispatcherUtils.Invoke(() =>
                {
                    // Tag is read again here, so the class and publish ids come from whatever Tag
                    // holds when the response arrives.
                    var paperStatic = Tag as StaticParamBase;
                    if (paperStatic == null) return;
                    var viewModel = new PaperStaticViewModelBase();
                    // Packs the response as ResourceDetails and the class and publish ids as
                    // Reserve, the shape passed to InitResourceInfo.
                    var resInfo = new ResourceInfo
                    {
                        UsageEnvironment = ContextService.AddInDataCtx.Environment,
                        AddInfo = new ResourceAddInfo
                        {
                            Reserve = new PaperStaticParam
                            {
                                ClassId = paperStatic.ClassId,
                                PublishId = paperStatic.PublishId
                            }
                        },
                        ResourceDetails = resp
                    };
                    viewModel.InitResourceInfo(resInfo);
                    DataContext = viewModel;
                    // Each fresh load starts filtered to wrong answers.
                    AiRadWrong.IsChecked = true;
                    viewModel.AiRadCommandComplate("WrongAll");
                });
               
            }
        }

        /// <summary>
        /// Blank buttons come from a template, so each one joins this instance's blank group as it
        /// loads.
        /// </summary>
        private void AiRadBtnBlank_OnLoaded(object sender, RoutedEventArgs e)
        {
            var aiRadioButton = sender as AiRadioButton;
            if (aiRadioButton == null) return;
            aiRadioButton.GroupName = _blankRadioGroupName;
        }

        /// <summary>
        /// Maps the checked status button to a code: right "2", wrong "1", unapproved "3",
        /// unsubmitted "4", or empty when none is checked. For example, with AiRadUnApproved
        /// checked, ChangeBlankClick gets "3". Setting DataContext to null and back forces every
        /// binding to re-read the view model.
        /// </summary>
        private void AiRadBtnBlank_OnClick(object sender, RoutedEventArgs e)
        {
            var aiRadioButton = sender as AiRadioButton;
            if (aiRadioButton == null) return;
            var blankInfo = aiRadioButton.DataContext as GetQuestionAnswerStatsResp.BlankInfo;
            if (blankInfo == null) return;
            var vm = DataContext as PaperStaticViewModelBase;
            if (vm == null) return;
            var userAnswerType = "";
            if (AiRadRight.IsChecked == true)
            {
                userAnswerType = "2";
            }
            if (AiRadWrong.IsChecked == true)
            {
                userAnswerType = "1";
            }
            if (AiRadUnApproved.IsChecked == true)
            {
                userAnswerType = "3";
            }
            if (AiRadUnSubmit.IsChecked == true)
            {
                userAnswerType = "4";
            }
            vm.ChangeBlankClick(blankInfo, userAnswerType);
            this.DataContext = null;
            this.DataContext = vm;
        }

        private void StudentAnswerDetail_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Unregistering before registering means repeated Loaded events leave only one
            // subscription for this instance.
            var msgService = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            msgService.UnRegister(PaperMsg.MSG_REFRESHSTUDENTANSWERSTATS, this);
            msgService.Register(PaperMsg.MSG_REFRESHSTUDENTANSWERSTATS, RefreshStudentAnswerDetailStatus, this);
            if (IsExpand)
            {
                CheckBoxClass_OnClick(CheckBoxClass, null);
            }

        }

        /// <summary>
        /// Drops the subscription so a removed control no longer reacts to refresh messages.
        /// </summary>
        private void StudentAnswerDetail_OnUnloaded(object sender, RoutedEventArgs e)
        {
            var msgService = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            msgService.UnRegister(PaperMsg.MSG_REFRESHSTUDENTANSWERSTATS, this);
        }
    }
}
