/*
 * Shows two students' answers side by side, together with the shared question detail. The
 * constructor subscribes to two paper messages, and each message reloads either the
 * question-detail control or the two answer-connection controls from the view model. SetViewModel
 * binds the view model, and for an outdated-course task it also submits a usage record. Dispose
 * unsubscribes first and then calls Closing, which broadcasts the ids of the students on screen so
 * the student list can reselect them.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Panel;
using RalmeNix.Core;
using RalmeNix.Paper.ViewModel.StudentAnswerComparison;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core.Interface.Message;
using RalmeNix.Paper.Language;
using AddinService.Message;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;

namespace RalmeNix.Paper.View.StudentAnswerComparison
{
    /// <summary>
    /// StudentAnswerComparison.xaml 的交互逻辑
    /// </summary>
    [ResourceContract(TypeHot = HotType.Outdatedcoursetask, UsageEnvironment = ResourceEnvironment.AIPLAYER, ShowType = ResourceShowType.COMPONENT)]
    [ResourceContract(TypeHot = HotType.StudentRatio, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.COMPONENT)]
    [ResourceContract(TypeHot = HotType.ResultResourceAnalysis, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Full)]
    [ResourceContract(TypeHot = HotType.WORKRATIO, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Other)]
    [ResourceContract(TypeHot = HotType.StuResultRatioTask, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.TeacherWindowMode)]
    [ResourceContract(TypeHot = HotType.PaperComparison, UsageEnvironment = ResourceEnvironment.Teacher, ShowType = ResourceShowType.Integrate)]
    public partial class StudentAnswerComparison : UserControl, IResourceView
    {
        /// <summary>
        /// Only SetViewModel assigns this field. When a later call passes another type, DataContext
        /// is cleared but this field keeps the previous view model. RefreshQuestionDetail reads
        /// this field, while RefreshQuestionConnection and Closing read DataContext, so the two
        /// sources can differ.
        /// </summary>
        public StudentAnswerComparisonViewModel vm;
        public StudentAnswerComparison()
        {
            InitializeComponent();
            IMessangerService service = CoreFactory.GetInstance().GetMessangerService();
            // This instance is the registration owner, so Dispose can remove both subscriptions by
            // message key and owner.
            service.GetMessanger().Register(PaperMsg.MSG_REFRESHQUESTIONDETAIL, RefreshQuestionDetail, this);
            service.GetMessanger().Register(PaperMsg.MSG_REFRESHQUESTIONCONNECTION, RefreshQuestionConnection, this);
        }

        public void Dispose()
        {
            //取消注册
            IMessangerService service = CoreFactory.GetInstance().GetMessangerService();
            service.GetMessanger().UnRegister(PaperMsg.MSG_REFRESHQUESTIONCONNECTION, this);
            service.GetMessanger().UnRegister(PaperMsg.MSG_REFRESHQUESTIONDETAIL, this);
            // Closing reads the ids from DataContext, so it must run while the view model is still
            // bound.
            Closing();
        }

        #region 开放方法

        public bool IsWinFormHostable()
        {
            return false;
        }

        public void SetViewModel(object viewModel)
        {
            // Clearing first means a non-matching argument leaves the view unbound instead of
            // bound to the old model.
            this.DataContext = null;
            if (viewModel is StudentAnswerComparisonViewModel)
            {
                vm = viewModel as StudentAnswerComparisonViewModel;
                //加载比对答案界面数据
                this.DataContext = vm;
                if(vm.OutdatedCourseRecordReq != null)
                {
                    //过时微课任务使用记录
                    SubmitUseRecordCommonReq outdatedCourseRecordReq = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService().GetReq(RecordCommonType.OUTDATEDCOURSE);
                    outdatedCourseRecordReq.useRecordList[0].resourceId = vm.OutdatedCourseRecordReq.courseRecordId;
                    outdatedCourseRecordReq.useRecordList[0].resourceType = "6";
                    BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService().SubmitRecordCommon(RecordCommonType.OUTDATEDCOURSE, outdatedCourseRecordReq);
                }
            }

        }

        /// <summary>
        /// 问题详情刷新
        /// </summary>
        public void RefreshQuestionDetail()
        {
            // The old question is cleared before anything else, so when vm is null the control
            // ends up empty instead of showing stale content.
            this.qContent.DataContext = null;
            this.qContent.ClearQuestionControl();
            if (vm != null)
            {
                this.qContent.DataContext = vm.QuestionDetail;
                this.qContent.InitControl();
            }
        }

        /// <summary>
        /// 问题连线刷新
        /// </summary>
        public void RefreshQuestionConnection()
        {
            StudentAnswerComparisonViewModel vmTemp = this.DataContext as StudentAnswerComparisonViewModel;
            if (vmTemp != null)
            {
                // Both sides are reset first. A side whose compared result is null stays empty,
                // and the other side still loads.
                this.StudentAnswerLeft.QsConnection.DataContext = null;
                this.StudentAnswerRight.QsConnection.DataContext = null;
                if (vmTemp.ComparedUserResultLeft != null)
                {
                    this.StudentAnswerLeft.QsConnection.DataContext = vmTemp.ComparedUserResultLeft.questionConnection;
                    // LoadData runs after the DataContext is assigned, so the control reads the
                    // new questionConnection.
                    StudentAnswerLeft.QsConnection.LoadData();
                }

                if (vmTemp.ComparedUserResultRight != null)
                {
                    this.StudentAnswerRight.QsConnection.DataContext = vmTemp.ComparedUserResultRight.questionConnection;
                    StudentAnswerRight.QsConnection.LoadData();
                }
            }
        }


        public UserControl GetUIObject()
        {
            return this;
        }

        #endregion

        #region 事件

        /// <summary>
        /// Expander状态改变的时候刷新文字显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExpanderState_OnClick(object sender, RoutedEventArgs e)
        {
            if (vm != null)
            {
                // The label offers the opposite action: while IsChecked is true it shows the
                // collapse text, otherwise the expand text.
                vm.BtnVisibilityTitleCtrlContent = vm.IsChecked? LanguageFactory.LanguageKeys.Paper_CollapseQuestion:LanguageFactory.LanguageKeys.Paper_ExpandQuestion;
            }
        }

        /// <summary>
        /// 界面关闭之前需要做的操作
        /// </summary>
        public void Closing()
        {
            // Ids are added left first, then right. Sides with no result or an empty userId are
            // skipped. The message is sent even when the list is empty, for example when no view
            // model is bound.
            List<string> uiShowStudentIds = new List<string>();

            StudentAnswerComparisonViewModel vmTemp = this.DataContext as StudentAnswerComparisonViewModel;
            if (vmTemp != null)
            {
                if(vmTemp.ComparedUserResultLeft != null && !string.IsNullOrEmpty(vmTemp.ComparedUserResultLeft.userId))
                {
                    uiShowStudentIds.Add(vmTemp.ComparedUserResultLeft.userId);
                }

                if (vmTemp.ComparedUserResultRight != null && !string.IsNullOrEmpty(vmTemp.ComparedUserResultRight.userId))
                {
                    uiShowStudentIds.Add(vmTemp.ComparedUserResultRight.userId);
                }
            }
            //刷新左侧学生列表选中的学生
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_REFRESHSELECTSTUDENT, uiShowStudentIds);
        }

        #endregion
    }
}
