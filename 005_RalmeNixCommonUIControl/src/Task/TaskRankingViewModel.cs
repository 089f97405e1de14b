/*
 * Loads a student ranking list in one of three RankingModeEnum modes and exposes it to a view
 * through RankListResp and LoadingVisibility. The first constructor serves prepare-lesson or topic
 * rankings for a task and class, and the second serves question evaluation rankings from a
 * QuestionEvaluateParam. Load resolves SceneType from the evaluate service or the system
 * configuration, then requests the list; GetRankListCommand repeats the request with a chosen
 * order field. Each request shows the loading indicator, calls the JSON data service
 * asynchronously, stores or converts the reply and shows an error on failure before hiding the
 * indicator. Question requests read SceneType when built, so it has to be assigned first.
 */
using System;
using System.Linq;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.BusinessCommon;
using AddinService.Model.Paper;
using AddinService.Model.SystemConfig;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel;
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.JsonModel.Question.QuestionEvalStats;
using RalmeNix.JsonModel.TaskRecord;
using RalmeNix.JsonModel.Topic;
using RalmeNix.JsonModel.Topic.GetTopicGroupRankList;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Enums;
using RalmeNix.Utils;
using System.Windows;
using System.Windows.Input;
using MelroRex.LaunchUtils;
using MessageBox = System.Windows.MessageBox;
using MsgBoxService = RalmeNix.BusinessCommon.MsgBoxService;

namespace RalmeNix.CommonUIControl.Task
{
    public class TaskRankingViewModel : ViewModelBase
    {
        /// <summary>
        /// Computed only in the task constructor; the question constructor leaves it false.
        /// </summary>
        public bool IsTeacherMode { get; set; }
        /// <summary>
        /// Together with ClassId, it locates the publish class for prepare-lesson and topic
        /// requests; both stay null after the question constructor.
        /// </summary>
        public TeachChildTaskInfo CurTaskInfo { get; set; }
        public string ClassId { get; set; }
        /// <summary>
        /// Read only by question-mode requests and left null by the task constructor.
        /// </summary>
        public QuestionEvaluateParam QuestionParam { get; set; }
        private GetRankListResp _rankListResp;

        /// <summary>
        /// Each assignment raises PropertyChanged for RankListResp.
        /// </summary>
        public GetRankListResp RankListResp
        {
            get { return _rankListResp; }
            set
            {
                _rankListResp = value;
                RaisePropertyChanged("RankListResp");
            }
        }

        private string _sceneType;

        /// <summary>
        /// Sent as sceneType in question requests; in the other modes it is only set and exposed.
        /// </summary>
        public string SceneType
        {
            get { return _sceneType; }
            set
            {
                _sceneType = value;
                RaisePropertyChanged("SceneType");
            }
        }

        private RankingModeEnum _rankingMode;

        public RankingModeEnum RankingMode
        {
            get { return _rankingMode; }
            set
            {
                _rankingMode = value;
                RaisePropertyChanged("RankingMode");
            }
        }

        /// <summary>
        /// Starts collapsed, turns visible when a request begins and is collapsed again in the
        /// response callback, on both success and failure.
        /// </summary>
        private Visibility _loadingVisibility = Visibility.Collapsed;

        public Visibility LoadingVisibility
        {
            get { return _loadingVisibility; }
            set
            {
                _loadingVisibility = value;
                RaisePropertyChanged("LoadingVisibility");
            }
        }

       
        /// <summary>
        /// bIsTopic chooses Topic over PrepareLesson; QuestionParam stays null, and Question mode
        /// needs it.
        /// </summary>
        public TaskRankingViewModel(TeachChildTaskInfo taskInfo, string classId, bool bIsTopic = false)
        {
            IsTeacherMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.Teacher;
            CurTaskInfo = taskInfo;
            ClassId = classId;
            RankingMode = bIsTopic ? RankingModeEnum.Topic : RankingModeEnum.PrepareLesson;
        }

        /// <summary>
        /// 试题互评的构造函数
        /// </summary>
        /// <param name="param"></param>
        public TaskRankingViewModel(QuestionEvaluateParam param)
        {
            // Only the five listed fields are carried into a new QuestionEvaluateParam.
            // CurTaskInfo and ClassId are left unset, since question mode reads only
            // QuestionParam.
            QuestionParam = new QuestionEvaluateParam()
            {
                ClassId = param.ClassId,
                PublishId = param.PublishId,
                QuestionId = param.QuestionId,
                ParentQuestionId = param.ParentQuestionId,
                EvaluateClosed = param.EvaluateClosed
            };
            RankingMode = RankingModeEnum.Question;
        }

        private ICommand _getRankListCommand;
        public ICommand GetRankListCommand
        {
            get
            {

                // Created on first access and then cached. The command's string parameter becomes
                // the order field for whichever request matches the current mode.
                return _getRankListCommand ?? (_getRankListCommand = new RelayCommand<string>((s =>
                {
                    switch (RankingMode)
                    {
                        case RankingModeEnum.PrepareLesson:
                            GetRankList(s);
                            break;
                        case RankingModeEnum.Topic:
                            GetTopicRankList(s);
                            break;
                        case RankingModeEnum.Question:
                            // A question's ranking is first asked from here (the view checks a
                            // column title instead of calling Load), so it takes its scene type
                            // as Load does.
                            SceneType = GetPaperSceneType(BusinessFactory.GetInstance().GetEvaluateService());
                            GetQuestionEvaluateList(s);
                            break;
                        default:
                            break;
                    }
                })));
            }
        }

        public void Load()
        {
            IEvaluateService evaluateService = BusinessFactory.GetInstance().GetEvaluateService();
            // Each branch resolves SceneType first and then calls its request method with that
            // method's default order field.
            switch (RankingMode)
            {
                case RankingModeEnum.PrepareLesson:
                    // The evaluate service's mode wins; when it is null, the TaskRank setting of
                    // the prepare-lesson module in the system configuration is used. The topic
                    // branch follows the same rule with the topic module.
                    SceneType = evaluateService.PrepareLessonEvaluateMode ?? ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings[ModuleKey.P_PrepareLesson].FunctionSettings[FunctionKey.TaskRank].KeyValue;
                    GetRankList();
                    break;
                case RankingModeEnum.Topic:
                    SceneType = evaluateService.TopicEvaluateMode ?? ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings[ModuleKey.A_Topic].FunctionSettings[FunctionKey.TaskRank].KeyValue;
                    GetTopicRankList();
                    break;
                case RankingModeEnum.Question:
                    // The queued dispatcher call runs after this method returns. It then
                    // overwrites SceneType with PaperEvaluateMode when it is set, and otherwise keeps
                    // the fallback assigned just below.
                    DispatcherUtils.BeginInvoke(() =>
                    {
                        string evaluateMode = BusinessFactory.GetInstance().GetEvaluateService().PaperEvaluateMode;
                        SceneType = evaluateMode ?? SceneType;
                    });

                    // The evaluate service mode takes priority. When it is null, the value comes
                    // from the paper module's evaluation setting in the system configuration.
                    SceneType = GetPaperSceneType(evaluateService);
                    GetQuestionEvaluateList();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Shared by Load and the command, so both give question mode the same scene type.
        /// </summary>
        private static string GetPaperSceneType(IEvaluateService evaluateService)
        {
            return evaluateService.PaperEvaluateMode ?? ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings[ModuleKey.A_Paper].FunctionSettings[FunctionKey.TaskRank].KeyValue;
        }

        private void GetRankList(string orderField = "0")
        {
            // object.Equals compares ClassId with each publish class id and tolerates nulls. When
            // no class matches, the method returns without a request and without touching
            // LoadingVisibility.
            var pubClass = CurTaskInfo.TeachTaskPublishClasses.FirstOrDefault(o => Equals(ClassId, o.ClassId));
            if (pubClass == null)
            {
                return;
            }
            LoadingVisibility = Visibility.Visible;
            GetRankListReq req = new GetRankListReq()
            {
                classId = ClassId,
                publishId = pubClass.PublishId,
                orderField = orderField
            };
            var service = BusinessLaunchCommonFactory.GetInstance()
                .GetJsonDataService
                <GetRankListReq, GetRankListResp>();
            // The callback receives a success flag, the response and an exception. On failure the
            // message comes from the server result when present, otherwise from the exception.
            service.GetJsonData(req, (result, resp, ex) =>
            {

                if (result)
                {
                    RankListResp = resp;
                }
                else
                {
                    string str =
                        ((resp != null && resp.serverResult != null)
                            ? resp.serverResult.resultMessage
                            : ex.Message);
                    // In the teacher environment the error is shown in UserControl mode, otherwise
                    // as a message box.
                    MsgBoxService.MsgBoxService.ShowMsg(str,
                        LanguageFactory.GetStringByKey("GlobalLanguage_Error"),
                        ContextService.AddInDataCtx.Environment == ResourceEnvironment.Teacher
                            ? ShowModes.UserControl
                            : ShowModes.MessageBox);
                }
                LoadingVisibility = Visibility.Collapsed;
            }, true);
        }

        /// <summary>
        /// Maps the order codes used by prepare-lesson ranking to those of the topic request:
        /// "1"→"0", "2"→"3", "3"→"2", and anything else, including the default "0" or null, becomes
        /// "1". So a topic list loaded with no argument asks for order "1".
        /// </summary>
        private string ConvertPrepareFieldToTopicField(string orderField)
        {
            if (Equals("1", orderField))
            {
                return "0";
            }
            else if (Equals("2", orderField))
            {
                return "3";
            }
            else if (Equals("3", orderField))
            {
                return "2";
            }
            else
            {
                return "1";
            }
        }

        /// <summary>
        /// Follows the same flow as GetRankList, but the request carries only the publish id and
        /// the mapped order field, and the topic response is stored in RankListResp.
        /// </summary>
        private void GetTopicRankList(string orderField = "0")
        {
            var pubClass = CurTaskInfo.TeachTaskPublishClasses.FirstOrDefault(o => Equals(ClassId, o.ClassId));
            if (pubClass == null)
            {
                return;
            }
            LoadingVisibility = Visibility.Visible;
            GetTopicGroupRankListReq req = new GetTopicGroupRankListReq()
            {
                publishId = pubClass.PublishId,
                orderField = ConvertPrepareFieldToTopicField(orderField)
            };
            var service = BusinessLaunchCommonFactory.GetInstance()
                .GetJsonDataService
                <GetTopicGroupRankListReq, GetTopicGroupRankListResp>();
            service.GetJsonData(req, (result, resp, ex) =>
            {

                if (result)
                {
                    RankListResp = resp;
                }
                else
                {
                    string str =
                       ((resp != null && resp.serverResult != null)
                           ? resp.serverResult.resultMessage
                           : ex.Message);
                    MsgBoxService.MsgBoxService.ShowMsg(str,
                        LanguageFactory.GetStringByKey("GlobalLanguage_Error"),
                        ContextService.AddInDataCtx.Environment == ResourceEnvironment.Teacher
                            ? ShowModes.UserControl
                            : ShowModes.MessageBox);
                }
                LoadingVisibility = Visibility.Collapsed;
            }, true);
        }

        /// <summary>
        /// 获取试题互评状态
        /// </summary>
        private void GetQuestionEvaluateList(string orderField = "1")
        {
            // The default order field here is "1", unlike the "0" of the other two requests. The
            // user id comes from the logged-in user's account.
            LoadingVisibility = Visibility.Visible;
            GetQuestionEachEvalStatsReq req = new GetQuestionEachEvalStatsReq()
            {
                userId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,
            };
            req.classId = QuestionParam.ClassId;
            req.publishId = QuestionParam.PublishId;
            req.questionId = QuestionParam.QuestionId;
            req.parentQuestionId = QuestionParam.ParentQuestionId;
            // Reads the backing field, so the request uses whatever SceneType held when it was
            // built.
            req.sceneType = _sceneType;
            req.orderField = orderField;
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetQuestionEachEvalStatsReq, GetQuestionEachEvalStatsResp>();
            service.GetJsonData(req, (result, resp, ex) =>
            {
                if (result)
                {
                    // The conversion runs through DispatcherUtils.Invoke, so RankListResp is
                    // replaced on the dispatcher rather than on the callback's context.
                    DispatcherUtils.Invoke(() =>
                    {
                        ConvertQuestionEvaluateStatusResp(resp);
                    });
                }
                else
                {
                    // When neither a server result nor an exception is available, a fixed error
                    // text is shown.
                    string msg = resp != null && resp.serverResult != null ? resp.serverResult.resultMessage : ((ex != null) ? ex.Message : "获取试题互评统计接口报错");
                    MsgBoxService.MsgBoxService.ShowMsg(msg, LanguageFactory.GetStringByKey("GlobalLanguage_Error"), ContextService.AddInDataCtx.Environment == ResourceEnvironment.Teacher
                        ? ShowModes.UserControl
                        : ShowModes.MessageBox);
                }

                // The indicator is collapsed through the dispatcher after both outcomes.
                DispatcherUtils.Invoke(() =>
                {
                    LoadingVisibility = Visibility.Collapsed;
                });
            }, true);
        }

        /// <summary>
        /// 转换成排名列表
        /// </summary>
        /// <param name="resp"></param>
        private void ConvertQuestionEvaluateStatusResp(GetQuestionEachEvalStatsResp resp)
        {
            // A new empty response is assigned first, so a null or empty reply clears the previous
            // ranking instead of keeping it.
            RankListResp = new GetRankListResp();
            if (resp == null || CollectionUtils.IsEmpty(resp.rankInfoList)) return;
            foreach (var info in resp.rankInfoList)
            {
                // Each entry copies the rank, ids, evaluation item ids and suggestion count. An
                // empty or null sex becomes "0", and loginName is filled from studentName; for
                // example, sex "" and studentName "S1" give sex "0" and loginName "S1".
                RankListResp.rankInfoList.Add(new RankResultItem()
                {
                    rankOrder = info.rankOrder,
                    sex = String.IsNullOrEmpty(info.sex) ? "0" : info.sex,
                    studentId = info.studentId,
                    studentName = info.studentName,
                    loginName = info.studentName,
                    teacherEvaluateItemId = info.teacherEvaluateItemId,
                    averageEvaluateItemId = info.averageEvaluateItemId,
                    suggestNum = info.suggestNum
                });
            }
        }
    }
}
