/*
 * Code-behind for a WPF answer-statistics view that is driven by an AnswerStaticsViewModel built
 * from a course record. The record-taking constructor sets the DataContext and subscribes to
 * top-layer change messages, so auto refresh runs only while this view's layer is on top. Loaded
 * starts the view model's timer and runs one refresh, and Unloaded disposes that timer. Clicking a
 * question-number cell or a student header builds a parameter object and a ResourceInfo, then
 * opens a window through the teach-center service in the smart-classroom environment or through a
 * resource loader dialog otherwise. Dispose unsubscribes from the messenger and disposes the view
 * model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceFlow;
using static AddinService.Interface.CoreService;
using AddinService.Interface.TeachCenter;
using AddinService.Message;
using AddinService.Model.Paper;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.JsonModel.TaskRecord;
using RalmeNix.JsonModel.TaskRecord.getQuestionAnswer;
using RalmeNix.JsonModel.TaskRecord.getQuestionAnswerRank;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.JsonModel.TaskRecord.getPaperAnswerResult;
using RalmeNix.TaskRecord.Service;
using RalmeNix.TaskRecord.ViewModel.Papper;
using RalmeNix.UIResources.Controls;
using MelroRex.LaunchUtils;

namespace RalmeNix.TaskRecord.View.Papper.TeachCenter
{
    /// <summary>
    /// AnswerStatics.xaml 的交互逻辑
    /// </summary>
    public partial class AnswerStatics : IDisposable
    {
        /// <summary>
        /// Key of the layer hosting this view, compared against each broadcast top-layer key; it
        /// stays null when the parameterless constructor is used.
        /// </summary>
        private readonly string _layerKey;
        /// <summary>
        /// Sets no DataContext and registers no message, so every handler below returns early when
        /// this constructor is used.
        /// </summary>
        public AnswerStatics()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view itself is the messenger registration token, so the subscription lasts until
        /// Dispose unregisters it.
        /// </summary>
        public AnswerStatics(OutdatedCourseRecord answerResultMode, string layerKey,Func<bool> isTaskInProgress)
        {
            InitializeComponent();
            _layerKey = layerKey;
            var viewModel = new AnswerStaticsViewModel(answerResultMode)
            {
                IsTaskInProgress = isTaskInProgress
            };
            DataContext = viewModel;
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<string>(TeachLayerMsg.MSG_TOPLAYERCHANGED, TopLayerChangedCallback, this);            
        }
        private void AnswerStatics_OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Skips the timer and refresh inside a designer, where no service calls should run.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            var viewModel = DataContext as AnswerStaticsViewModel;
            if (viewModel == null)
            {
                return;
            }
            // The timer is initialised before the first refresh so later automatic refreshes can
            // follow it; Unloaded is the matching teardown.
            viewModel.InitTimer();
            viewModel.RefreshCommand.Execute(null);
        }

        private void AnswerStatics_OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            var viewModel = DataContext as AnswerStaticsViewModel;
            if (viewModel == null)
            {
                return;
            }
            viewModel.DisposeTimer();
        }

        private void TopLayerChangedCallback(string key)
        {
            // Enabled only for an exact match; for example, with _layerKey "A" a broadcast of "B"
            // turns auto refresh off and a later "A" turns it back on.
            bool enable = Equals(key, _layerKey);
            var viewModel = DataContext as AnswerStaticsViewModel;
            if (viewModel == null)
            {
                return;
            }
            viewModel.AutoRefreshEnable = enable;
        }

        /// <summary>
        /// Opens the per-question student statistics for the clicked cell, whose DataContext must
        /// be an AllQuestionResultNumInfo.
        /// </summary>
        private void GridQuestionNum_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var grid = sender as Grid;
            if (grid == null)
            {
                return;
            }
            if (!(grid.DataContext is AllQuestionResultNumInfo))
            {
                return;
            }
            var result = grid.DataContext as AllQuestionResultNumInfo;
            var viewModel = DataContext as AnswerStaticsViewModel;
            // Returns silently until the view model holds both the question data and the current
            // record, since the parameters are read from them.
            if (viewModel == null || viewModel.QuestionAnswer == null || viewModel._currentRecord == null)
            {
                return;
            }

            var param = new PaperStaticParam
            {
                ClassId = viewModel._currentRecord.classId,
                PublishId = viewModel._currentRecord.courseRecordId,
                PaperLevelList = viewModel.QuestionAnswer.paperLevelList,
                QuestionResultInfo = result,
                SourceType = viewModel._currentRecord.courseRecordType,
                ContentType = viewModel._currentRecord.ResType,
                EvaluateClosed = viewModel.EvaluteClosed
            };
            // Only the title, hot type and show type carry values; the URI and extension are empty
            // and the encryption state is marked as not decrypted.
            var info = new ResourceInfo
            {
                Title = viewModel.QuestionAnswer.examName,
                AuthorId = "",
                EncryptInfo = new ResourceEncryptInfo
                {
                    EncryptState = ResourceEncryptStatus.GetNotDecryption()
                },
                ResourceDetails = null,
                TypeInfo = new ResourceTypeInfo { FileExtension = "", TypeHot = HotType.Paper_StudentStatistics },
                UriInfo = new ResourceUriInfo { IsStream = false, Uri = "" },
                ShowType = ResourceShowType.Window
            };
            // In the smart-classroom environment the window is loaded as a layer through the
            // teach-center service instead of as a modal dialog.
            if (ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.SmartClassroomResource)
            {
                var teachCenter = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
                teachCenter.LoadMedia(info, ResourceShowType.Window, param, AddinService.Enum.ResourcePlayer.ResourceJoint.NoLink, AddinService.Enum.ResourcePlayer.ResourceLevel.LayerEnd);
            }
            else
            {
                // Outside the smart classroom the loader is built for the OutdatedResource
                // environment and shown as a dialog owned by the window containing this view.
                var loader = PlayerFactory.GetResourceLoader(info, AddinService.Enum.ResourcePlayer.ResourceEnvironment.OutdatedResource,
                    ResourceShowType.Window,param , ResourceFlowEnum.TaskRecord);
                loader.ShowAsDialog(Window.GetWindow(this), AddinService.Enum.ResourcePlayer.ResourceJoint.NoLink, AddinService.Enum.ResourcePlayer.ResourceLevel.LayerEnd, true);
            }
            
        }

        /// <summary>
        /// Builds one GroupStudent per PaperRank entry, in rank order; IsChecked is true only when
        /// the student's id appears in StudentsInRatioLib, so a null list leaves every student
        /// unchecked. Returns an empty list when there is no view model.
        /// </summary>
        private List<GroupStudent> GetAllStudent()
        {
            var result = new List<GroupStudent>();
            var viewModel = DataContext as AnswerStaticsViewModel;
            if (viewModel == null)
            {
                return result;
            }
            foreach (var rank in viewModel.PaperRank)
            {
                var stu = new GroupStudent
                {
                    studentId = rank.answerUserId,
                    studentName = rank.answerUserName,
                    status = rank.status,
                    IsChecked = viewModel.StudentsInRatioLib != null && viewModel.StudentsInRatioLib.Any(o => o.Equals(rank.answerUserId))
                };
                result.Add(stu);
            }
            return result;
        }

        /// <summary>
        /// Opens the answer details of the student whose header was clicked, passing the full
        /// student list so that other students can be reached from there.
        /// </summary>
        private void SpHeader_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var spHeader = sender as Grid;
            if (spHeader == null)
            {
                return;
            }
            var rank = spHeader.DataContext as PaperAnswerRankInfo;
            if (rank == null)
            {
                return;
            }
            // Students whose status is not HadCommitted get a prompt instead, because they have no
            // answers to show.
            if (rank.status != ParticipateStatus.HadCommitted.EnumToString())
            {
                MsgBoxService.ShowMsg(RalmeNix.TaskRecord.Language.LanguageFactory.LanguageKeys.TaskRecord_StudentNotAnswerx, RalmeNix.UIResources.Enums.MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            AnswerStaticsViewModel viewModel = DataContext as AnswerStaticsViewModel;
            if (viewModel == null)
            {
                return;
            }
            var viewModel1 = DataContext as AnswerStaticsViewModel;
            if (viewModel1 == null || viewModel1.QuestionAnswer == null || viewModel1._currentRecord == null)
            {
                return;
            }
            var students = GetAllStudent();
            // Falls back to a student built from the rank row itself when no entry in the list has
            // a matching id.
            var currentSt = students.FirstOrDefault(o => Equals(o.studentId, rank.answerUserId)) ??
                            new GroupStudent
                            {
                                studentId = rank.answerUserId,
                                studentName = rank.answerUserName,
                                status = rank.status
                            };
            // Class, content type and current-student values come from the current record, while
            // PaperPublishId comes from the clicked rank row.
            var paperStu = new StudentResultParam()
            {
                ClassId = viewModel1._currentRecord.classId,
                CurrentStudent = currentSt,
                AllStudentList = students,
                PublishId = viewModel._currentRecord.courseRecordId,
                SourceType = viewModel._currentRecord.courseRecordType,
                ContentType = viewModel1._currentRecord.ResType,
                PaperPublishId = rank.publishId
            };
            var info = new ResourceInfo
            {
                Title = string.Format(RalmeNix.TaskRecord.Language.LanguageFactory.LanguageKeys.TaskRecord_AnswerDetails, rank.answerUserName),
                AuthorId = "",
                EncryptInfo = new ResourceEncryptInfo
                {
                    EncryptState = ResourceEncryptStatus.GetNotDecryption()
                },
                ResourceDetails = null,
                TypeInfo = new ResourceTypeInfo { FileExtension = "", TypeHot = HotType.Paper_AnswerDetail },
                UriInfo = new ResourceUriInfo { IsStream = false, Uri = "" },
                Id = viewModel1._currentRecord.courseRecordId,
                ShowType = ResourceShowType.Window
            };
            // The checks run in order and a later match overwrites an earlier one; for example, a
            // game exercise whose record type is Exercise ends with Exercise_AnswerStatistics, and
            // with neither record type it keeps ExerciseGame_AnswerStatistics.
            if (viewModel1.IsGameExercise)
            {
                info.TypeInfo.TypeHot = HotType.ExerciseGame_AnswerStatistics;
            }
            if (viewModel1._currentRecord.courseRecordType == RecordTypeEnum.Exercise.EnumToString())
            {
                info.TypeInfo.TypeHot = HotType.Exercise_AnswerStatistics;
            }
            if (viewModel1._currentRecord.courseRecordType == RecordTypeEnum.Seam.EnumToString())
            {
                info.TypeInfo.TypeHot = HotType.Seam_AnswerStatistics;
            }
            // Same environment split as for question cells, but the parameter passed on is the
            // StudentResultParam.
            if (ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.SmartClassroomResource)
            {
                var teachCenter = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
                teachCenter.LoadMedia(info, ResourceShowType.Window, paperStu, AddinService.Enum.ResourcePlayer.ResourceJoint.NoLink, AddinService.Enum.ResourcePlayer.ResourceLevel.LayerEnd);
            }
            else
            {
                var loader = PlayerFactory.GetResourceLoader(info, AddinService.Enum.ResourcePlayer.ResourceEnvironment.OutdatedResource,
                    ResourceShowType.Window, paperStu, ResourceFlowEnum.TaskRecord);
                // The dialog owner is found by walking up the visual tree to the nearest Window
                // ancestor.
                loader.ShowAsDialog(VisualTreeUtils.GetAncestor<Window>(this), AddinService.Enum.ResourcePlayer.ResourceJoint.NoLink, AddinService.Enum.ResourcePlayer.ResourceLevel.LayerEnd, true);
            }
        }

        /// <summary>
        /// Unregisters first, so no top-layer message reaches a view model after it is disposed.
        /// </summary>
        public void Dispose()
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(TeachLayerMsg.MSG_TOPLAYERCHANGED,
                this);
            var viewModel = DataContext as AnswerStaticsViewModel;
            if (viewModel == null)
            {
                return;
            }
            viewModel.Dispose();
        }
    }
}
