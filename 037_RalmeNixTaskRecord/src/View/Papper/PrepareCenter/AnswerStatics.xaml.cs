/*
 * Code-behind for a control that shows answer statistics for a paper or exercise and opens detail
 * views when the user clicks on its items. When it loads, it asks the AnswerStaticsViewModel in
 * its DataContext to refresh. Clicking a question cell opens that question's answer statistics.
 * Clicking a ranking entry opens one student's answers. Both click handlers read the current
 * record and QuestionAnswer from that view model, wrap them in a parameter object plus a
 * ResourceInfo, and hand both to the add-in player; they do nothing when any of that data is
 * missing.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Model.Paper;
using RalmeNix.Core;
using RalmeNix.JsonModel.TaskRecord;
using RalmeNix.JsonModel.TaskRecord.getQuestionAnswer;
using RalmeNix.JsonModel.TaskRecord.getQuestionAnswerRank;
using RalmeNix.TaskRecord.Language;
using RalmeNix.TaskRecord.Service;
using RalmeNix.TaskRecord.ViewModel.Papper;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using RalmeNix.Utils;

namespace RalmeNix.TaskRecord.View.Papper.PrepareCenter
{

    public partial class AnswerStatics : UserControl
    {
        public AnswerStatics()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loaded handler that triggers the first data fetch, so the statistics are filled in when
        /// the control appears.
        /// </summary>
        private void AnswerStatics_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Skipped in the designer, where there is no live view model or service to call.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;
            var vm = DataContext as AnswerStaticsViewModel;
            // A null or differently typed DataContext leaves the control empty instead of
            // throwing.
            vm?.RefreshCommand.Execute(null);
        }

        /// <summary>
        /// 试题的点击事件：查看试题答案统计
        /// </summary>
        private void GridQuestionNum_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a Grid whose DataContext is an AllQuestionResultNumInfo counts as a question
            // cell; clicks from any other sender are ignored.
            var gridQuestion = sender as Grid;
            if (gridQuestion == null)
                return;
            if (!(gridQuestion.DataContext is AllQuestionResultNumInfo))
                return;
            var allQuestions = gridQuestion.DataContext as AllQuestionResultNumInfo;
            var vm = DataContext as AnswerStaticsViewModel;
            // The record and QuestionAnswer are filled in by the view model, so a click that comes
            // before the data arrives does nothing.
            if (vm == null || vm.QuestionAnswer == null || vm._currentRecord == null)
                return;

            // Carries the clicked question together with the paper's level list and the record's
            // class, publish id and types; the player reads these to build the statistics view.
            var studentAnswerResult = new PaperStaticParam()
            {
                ClassId = vm._currentRecord.classId,
                PublishId = vm._currentRecord.courseRecordId,
                PaperLevelList = vm.QuestionAnswer.paperLevelList,
                QuestionResultInfo = allQuestions,
                SourceType = vm._currentRecord.courseRecordType,
                ContentType = vm._currentRecord.ResType,
            };
            // Uri and FileExtension are empty, so what gets shown depends on TypeHot
            // StudentAnswerView and the parameter object, not on any file.
            var resourceInfo = new AddinService.Model.Resource.ResourceInfo()
            {
                Title = vm.QuestionAnswer.examName,
                AuthorId = "",
                EncryptInfo = new AddinService.Model.Resource.ResourceEncryptInfo()
                {
                    EncryptState = AddinService.Model.Resource.ResourceEncryptStatus.GetNotDecryption(),
                },
                ResourceDetails = null,
                TypeInfo = new AddinService.Model.Resource.ResourceTypeInfo()
                {
                    FileExtension = "",
                    TypeHot = AddinService.Enum.Resource.HotType.StudentAnswerView
                },
                UriInfo = new AddinService.Model.Resource.ResourceUriInfo()
                {
                    IsStream = false,
                    Uri = "",
                },
                ShowType = AddinService.Enum.Resource.ResourceShowType.Single
            };

            // In the Monitor environment the view opens as a modal dialog owned by this control's
            // window. Anywhere else it goes through the teach-center service's LoadMedia.
            if (ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.Monitor)
            {
                AddinService.Interface.CoreService.PlayerFactory.GetResourceLoader(resourceInfo
                    , AddinService.Enum.ResourcePlayer.ResourceEnvironment.Monitor
                    , AddinService.Enum.Resource.ResourceShowType.Single
                    , studentAnswerResult
                    , AddinService.Enum.ResourceFlow.ResourceFlowEnum.DownOnline).ShowAsDialog(Window.GetWindow(this), AddinService.Enum.ResourcePlayer.ResourceJoint.Default);
            }
            else
            {
                CoreFactory.GetInstance()
                .GetServiceFactory<AddinService.Interface.TeachCenter
                .ITeachCenterService>(null)
                .LoadMedia(resourceInfo,
                 AddinService.Enum.Resource.ResourceShowType.Single,
                 studentAnswerResult,
                 AddinService.Enum.ResourcePlayer.ResourceJoint.Default);
            }


        }

        /// <summary>
        /// 根据人名进入答案视图
        /// </summary>
        private void SpHeader_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The ranking header is handled like a question cell: its DataContext must be a
            // PaperAnswerRankInfo.
            var gridQuestion = sender as Grid;
            if (gridQuestion == null)
                return;
            var rankInfo = gridQuestion.DataContext as PaperAnswerRankInfo;
            if (rankInfo == null)
                return;

            // The status is compared as a string against the Replyed enum converted to text. Any
            // other value, including null, shows a "not answered" prompt and opens nothing.
            if (rankInfo.status != EnumUtils.EnumToString(ParticipateStatus.Replyed))
            {
                //未完成
                RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.TaskRecord_StudentNotAnswerx, MsgButton.OK, RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Default);
                return;
            }

            var vm = DataContext as AnswerStaticsViewModel;
            if (vm == null || vm.QuestionAnswer == null || vm._currentRecord == null)
                return;

            // Identifies the student and class, so the answer view shows only this student's
            // answers.
            var studentAnswerResult = new StudentResultParam()
            {
                StudentId = rankInfo.answerUserId,
                ClassId = vm._currentRecord.classId,
                SourceType = vm._currentRecord.courseRecordType,

            };
            // The title is built from the student's name, and Id is the course record id, which
            // links the view to this record.
            var reInfo = new AddinService.Model.Resource.ResourceInfo()
            {
                Title = String.Format(LanguageFactory.LanguageKeys.TaskRecord_AnswerDetails, rankInfo.answerUserName),
                AuthorId = "",
                EncryptInfo = new AddinService.Model.Resource.ResourceEncryptInfo()
                {
                    EncryptState = AddinService.Model.Resource.ResourceEncryptStatus.GetNotDecryption(),
                },
                ResourceDetails = null,
                TypeInfo = new AddinService.Model.Resource.ResourceTypeInfo()
                {
                    FileExtension = "",
                    TypeHot = AddinService.Enum.Resource.HotType.Answer
                },
                UriInfo = new AddinService.Model.Resource.ResourceUriInfo()
                {
                    IsStream = false,
                    Uri = "",
                },
                Id = vm._currentRecord.courseRecordId,
                ShowType = AddinService.Enum.Resource.ResourceShowType.Single
            };
            // These checks run in order, and a later match overrides an earlier one. For example,
            // a game exercise whose courseRecordType is "0" ends up with LiveCourseExeciseAnswer.
            if (vm.IsGameExercise) //互动游戏
            {
                reInfo.TypeInfo.TypeHot = AddinService.Enum.Resource.HotType.GameStudentAnswerView;
            }
            if (vm._currentRecord.courseRecordType == "0")//直播课中练习
            {
                reInfo.TypeInfo.TypeHot = AddinService.Enum.Resource.HotType.LiveCourseExeciseAnswer;
            }
            if (vm._currentRecord.courseRecordType == "8")
            {
                reInfo.TypeInfo.TypeHot = AddinService.Enum.Resource.HotType.Subjective;
            }
            // Unlike the question handler, this always uses the Monitor environment and a modal
            // dialog. The owner window is found by walking up the visual tree with GetAncestor.
            AddinService.Interface.CoreService.PlayerFactory.GetResourceLoader(reInfo
                , AddinService.Enum.ResourcePlayer.ResourceEnvironment.Monitor
                , AddinService.Enum.Resource.ResourceShowType.Single
                , studentAnswerResult
                , AddinService.Enum.ResourceFlow.ResourceFlowEnum.DownOnline)
                .ShowAsDialog(this.GetAncestor<Window>(), AddinService.Enum.ResourcePlayer.ResourceJoint.Default);
        }
    }



}
