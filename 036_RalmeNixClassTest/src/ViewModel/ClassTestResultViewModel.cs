/*
 * Drives a classroom quiz result window. It loads the members of one class and the questions of
 * one paper, splits composite questions into one entry per child, and lets the teacher step
 * through them while answer devices collect student responses. InitPaper fetches the class groups
 * first, which fill Groups and the student count, and only then fetches the paper, so both are
 * ready before any answering round starts. Every question shown passes through UpdateQuestionCtrl,
 * which builds a new detail control, loads stored answers or opens a round, and then calls
 * PrepareToReceiveAnswers to start the one-second timer. A round ends through EndOfAnswering or
 * Dispose, and these methods share _currentIndex, TaskPublishStatus, _timeCount and the
 * AnswersCacheBiz singleton.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using AddinService.Enum;
using AddinService.Enum.Question;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.TeachTask;
using AddinService.Interface.Context;
using AddinService.Model.Ratio;
using AddinService.Model.Resource;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.ClassTest.BizHelper;
using RalmeNix.ClassTest.Language;
using RalmeNix.ClassTest.Model;
using RalmeNix.ClassTest.Service;
using RalmeNix.CommonUIControl.QuestionControl.QuestionInfo;
using RalmeNix.Core;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.JsonModel.Question.QuestionManager;
using RalmeNix.JsonModel.Task.GetSubTaskGroupInfo;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using QuestionDetail = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question;
using Childquestionlist = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Childquestionlist;

namespace RalmeNix.ClassTest.ViewModel
{
    public class ClassTestResultViewModel : ViewModelBase
    {
        #region 私有字段
        /// <summary>
        /// 班级ID
        /// </summary>
        private string _classId;

        /// <summary>
        /// 计时器(开始点名时开启计时，点名完成停止计时)
        /// </summary>
        private DispatcherTimer _timer;

        /// <summary>
        /// 试题控件当前索引
        /// </summary>
        private int _currentIndex;

        /// <summary>
        /// 计时器计时
        /// </summary>
        private int _timeCount;

        /// <summary>
        /// 课堂活动有关的学生人数
        /// </summary>
        private int _studentsCount = 0;

        /// <summary>
        /// Set through SetTeachTaskInfo before InitPaper runs; closing the window goes through its
        /// Close, and its TeachTaskPart decides whether status texts get a type-level suffix.
        /// </summary>
        private TeachTaskInfo _teachTaskInfo;

        /// <summary>
        /// Set through SetChildTaskInfo; supplies the paper id (its first resource's ContentId) and
        /// the task ids used to query class members.
        /// </summary>
        private TeachChildTaskInfo _teachChildTask;

        /// <summary>
        /// 功能型控件是否可见
        /// </summary>
        private Visibility _functionCtrlsVisible;

        /// <summary>
        /// 当前进度
        /// </summary>
        private double _currentProgress;

        /// <summary>
        /// 题干耗时
        /// </summary>
        private string _spendTime;

        /// <summary>
        /// 点名状态文本
        /// </summary>
        private string _taskStatusText;

        /// <summary>
        /// 截取状态
        /// </summary>
        private TeachTaskPublishStatus _taskPublishStatus;

        /// <summary>
        /// 试题详情控件
        /// </summary>
        private QuestionDetailControl _questionDetailCtrl;

        /// <summary>
        /// 关闭命令
        /// </summary>
        private ICommand _closeCommand;

        /// <summary>
        /// 重抢命令
        /// </summary>
        private ICommand _redoCommand;

        /// <summary>
        /// 上一题命令
        /// </summary>
        private ICommand _prevQuestionCommand;

        /// <summary>
        /// 下一题命令
        /// </summary>
        private ICommand _nextQuestionCommand;

        /// <summary>
        /// 结束任务命令
        /// </summary>
        private ICommand _endCommand;
        /// <summary>
        /// 窗口标题
        /// </summary>
        private string _title;

        /// <summary>
        /// 加载提示的Visbility
        /// </summary>
        private Visibility _loadingVisibility;

        /// <summary>
        /// 统计视图是否显示
        /// </summary>
        private bool _isStaticsViewShowing;

        /// <summary>
        /// Shown instead of the answering controls when the current question is not a type that
        /// keypads can answer; always the opposite of FunctionCtrlsVisible.
        /// </summary>
        private Visibility _notSupportedTipVisible = Visibility.Collapsed;

        /// <summary>
        /// 当前题号
        /// </summary>
        private string _curQuestionSequence;

        /// <summary>
        /// Created lazily by SelectQuestionCommand; its CanExecute requires more than one question
        /// in AllQuestions.
        /// </summary>
        private ICommand _selectQuestionCommand;

        /// <summary>
        /// Holds "submitted/total"; it reads "0/0" until a round starts and PrepareToReceiveAnswers
        /// resets it to "0/&lt;student count&gt;".
        /// </summary>
        private string _currentProgressText = "0/0";

        /// <summary>
        /// 统计选择状态组
        /// </summary>
        public List<RatioGroupInfo> Groups = new List<RatioGroupInfo>();

        /// <summary>
        /// 包含所有题目 包扩子题目
        /// </summary>
        private ObservableCollection<QuestionModel> _allQuestions = new ObservableCollection<QuestionModel> ();
        #endregion

        #region 属性
        /// <summary>
        /// Publish id of the current class, taken from the child task's publish classes in
        /// SetChildTaskInfo; it keys answer loading, caching and receiving.
        /// </summary>
        public string PublishId { get; set; }

        public bool IsTeacherMode { get; set; }

        public IContext CurrentContext
        {
            // Handed to every QuestionDetailControl built in UpdateQuestionCtrl as its
            // QuestionContext.
            get { return ContextService.AddInDataCtx; }
        }

        /// <summary>
        /// 包含所有题目 包扩子题目
        /// </summary>
        public ObservableCollection<QuestionModel> AllQuestions
        {
            get { return _allQuestions; }
            // Replacing the collection raises a change notice so bindings follow the new instance;
            // QuestionModelConverter replaces it on the dispatcher before adding any items.
            set
            { 
                _allQuestions = value;
                RaisePropertyChanged("AllQuestions");
            }
        }

        /// <summary>
        /// 窗口标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        /// <summary>
        /// 截取状态
        /// </summary>
        public TeachTaskPublishStatus TaskPublishStatus
        {
            get { return _taskPublishStatus; }
            set
            {
                _taskPublishStatus = value;
                RaisePropertyChanged("TaskPublishStatus");
            }
        }

        /// <summary>
        /// 点名状态文本
        /// </summary>
        public string TaskStatusText
        {
            get { return _taskStatusText; }
            set
            {
                _taskStatusText = value;
                RaisePropertyChanged("TaskStatusText");
            }
        }




        /// <summary>
        /// 功能型控件是否可见
        /// </summary>
        public Visibility FunctionCtrlsVisible
        {
            get { return _functionCtrlsVisible; }
            set
            {
                _functionCtrlsVisible = value;
                RaisePropertyChanged("FunctionCtrlsVisible");
            }
        }

       public Visibility NotSupportedTipVisible
        {
            get { return _notSupportedTipVisible; }
            set
            {
                _notSupportedTipVisible = value;
                RaisePropertyChanged("NotSupportedTipVisible");
            }
        }

        /// <summary>
        /// 加载进度提示
        /// </summary>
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
        /// 统计视图是否显示
        /// </summary>
        public bool IsStaticsViewShowing
        {
            get { return _isStaticsViewShowing; }
            set
            {
                _isStaticsViewShowing = value;
                RaisePropertyChanged("IsStaticsViewShowing");
            }
        }

        /// <summary>
        /// 当前进度
        /// </summary>
        public double CurrentProgress
        {
            get { return _currentProgress; }
            set
            {
                _currentProgress = value;
                RaisePropertyChanged("CurrentProgress");
            }
        }

        /// <summary>
        /// 当前进度文本
        /// </summary>
        public string CurrentProgressText
        {
            get { return _currentProgressText; }
            set
            {
                _currentProgressText = value;
                RaisePropertyChanged("CurrentProgressText");
            }
        }

        /// <summary>
        /// 当前题号
        /// </summary>
        public string CurQuestionSequence
        {
            get { return _curQuestionSequence; }
            set
            {
                _curQuestionSequence = value;
                RaisePropertyChanged("CurQuestionSequence");
            }
        }

        /// <summary>
        /// 题干耗时
        /// </summary>
        public string SpendTime
        {
            get { return _spendTime; }
            set
            {
                _spendTime = value;
                RaisePropertyChanged("SpendTime"); 
            }
        }

        /// <summary>
        /// 试题详情控件
        /// </summary>
        public QuestionDetailControl QuestionDetailCtrl
        {
            get { return _questionDetailCtrl; }
            set
            {
                _questionDetailCtrl = value;
                RaisePropertyChanged("QuestionDetailCtrl");
            }
        }
        #endregion

        #region 命令
        /// <summary>
        /// 关闭命令
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                // Built on first access and reused afterwards; the same lazy pattern applies to
                // every command below.
                return _closeCommand ??
                       (_closeCommand = new RelayCommand(CloseCommandExec));
            }
        }
       
        /// <summary>
        /// 重抢命令
        /// </summary>
        public ICommand RedoCommand
        {
            get
            {
                return _redoCommand ??
                       (_redoCommand = new RelayCommand(RedoCommandExec, RedoCommandCanExec));
            }
        }

        /// <summary>
        /// 上一题
        /// </summary>
        public ICommand PrevQuestionCommand
        {
            get
            {
                return _prevQuestionCommand ?? (_prevQuestionCommand = new RelayCommand(PrevQuestionCommandExec, PrevQuestionCommandCanExec));
            }
        }

        /// <summary>
        /// 选择题目命令
        /// </summary>
        public ICommand SelectQuestionCommand
        {
            get
            {
                return _selectQuestionCommand ?? (_selectQuestionCommand = new RelayCommand(SelectQuestionCommandExec, SelectQuestionCommandCanExec));
            }
        }

        /// <summary>
        /// 下一题
        /// </summary>
        public ICommand NextQuestionCommand
        {
            get { return _nextQuestionCommand ?? (_nextQuestionCommand = new RelayCommand(NextQuestionCommandExec,NextQuestionCommandCanExec)); }
        }

        /// <summary>
        /// 结束
        /// </summary>
        public ICommand EndCommand
        {
            get { return _endCommand ?? (_endCommand = new RelayCommand(EndCommandExec)); }
        }
        #endregion

        #region 命令执行

        /// <summary>
        /// 重抢命令执行条件
        /// </summary>
        /// <returns></returns>
        private bool RedoCommandCanExec()
        {
            // Restarting a round is blocked while the statistics view is open; the same rule
            // disables every navigation command.
            return !IsStaticsViewShowing;
        }

        /// <summary>
        /// 上一题命令执行条件
        /// </summary>
        /// <returns></returns>
        private bool PrevQuestionCommandCanExec()
        {
            // Going back is only possible from index 1 upward, so the first question has no
            // previous one.
            return !IsStaticsViewShowing && AllQuestions != null && _currentIndex > 0;
        }

        /// <summary>
        /// 选择题目命令执行条件
        /// </summary>
        /// <returns></returns>
        private bool SelectQuestionCommandCanExec()
        {
            // Picking a question from the list only makes sense with at least two entries.
            return !IsStaticsViewShowing && AllQuestions != null && AllQuestions.Count > 1;
        }

        /// <summary>
        /// 下一题命令执行条件
        /// </summary>
        /// <returns></returns>
        private bool NextQuestionCommandCanExec()
        {
            // Moving forward stops at the last index, Count - 1; with an empty list this is -1, so
            // the command stays disabled.
            return !IsStaticsViewShowing && AllQuestions != null && _currentIndex < AllQuestions.Count - 1;
        }

        /// <summary>
        /// 关闭命令执行
        /// </summary>
        private void CloseCommandExec()
        {
            // Any running round is ended without refreshing the status texts, since the window is
            // about to close; if no round is running, unfinished answer data is still submitted.
            EndOfAnswering(false);

            if(_teachTaskInfo != null)
            {
                _teachTaskInfo.Close();   
            }
        }



        /// <summary>
        /// 结束点名命令执行
        /// </summary>
        private void EndCommandExec()
        {
        }

        /// <summary>
        /// 重抢命令执行
        /// </summary>
        private void RedoCommandExec()
        {
            // Works on the question at _currentIndex; if students have already answered it, the
            // teacher must confirm that a restart clears their answers.
            QuestionDetail questionDetailInfo = AllQuestions[_currentIndex].QuestionDetail;
            bool notTipNew = AnswersCacheBiz.Instance.HasStudentAnswers(PublishId, questionDetailInfo);
            if(notTipNew)
            {
                // Choosing the right button in the prompt cancels the restart and leaves the old
                // answers in place.
                if (BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.ClassTest_UpcomingEmptyAnswerData, MsgButton.RightBtn, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt) == MsgResult.RightBtn)
                {
                    return;
                }
            }
            // The device and student checks run before the old timer is touched, so a failed check
            // leaves the finished round as it was.
            if(!CanStartAction()) { return; } //修复36622
            if (_timer != null)
            {
                // The old timer is stopped and its handler removed so it cannot keep changing
                // _timeCount once PrepareToReceiveAnswers starts a new timer.
                _timer.Stop();
                _timer.Tick -= Timer_Tick;
            }
            // Setting Published here is what makes PrepareToReceiveAnswers start a new round
            // instead of only setting control visibility.
            TaskPublishStatus = TeachTaskPublishStatus.Published;
            
             //重复抢答增加截取状态
            if(BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.zh_CN)
            {
                // The status text uses the enum's Chinese name when the UI language is zh_CN and
                // its English name otherwise.
                TaskStatusText = EnumUtils.EnumToString(TaskPublishStatus);
            }
            else
            {
                TaskStatusText = EnumUtils.EnumToEnglishString(TaskPublishStatus);
            }
            if(_teachTaskInfo.TeachTaskPart == TeachTaskPart.PaperTest)
            {
                // For paper tests the label comes from the question itself or, for a split
                // composite question, from its only child; the text becomes "<status>-<label>".
                string typelevel = CollectionUtils.IsEmpty(questionDetailInfo.childquestionlist) ? questionDetailInfo.typeLevelLabelName :
                                Enumerable.First(questionDetailInfo.childquestionlist).typelevellabelname;
                TaskStatusText = string.Format("{0}-{1}" ,TaskStatusText,typelevel);
            }
            PrepareToReceiveAnswers(questionDetailInfo);
        }

        /// <summary>
        /// 上一题命令执行
        /// </summary>
        private void PrevQuestionCommandExec()
        {
            // The round on the current question is closed before the index moves, because
            // EndOfAnswering stores the elapsed time on AllQuestions[_currentIndex].
            DispatcherUtils.Invoke(new Action(() =>
                {
                    EndOfAnswering(false);
                    // PrevQuestionCommandCanExec guarantees the index is above zero, so after the
                    // decrement it is still a valid position.
                    _currentIndex--;
                    UpdateQuestionCtrl(AllQuestions[_currentIndex]);
                })
                );
        }

        /// <summary>
        /// 选择题目命令执行
        /// </summary>
        public void SelectQuestionCommandExec()
        {
        }

        public void QuestionItemSelected(object info)
        {

            // Only QuestionModel items are handled; anything else is ignored.
            var model = info as QuestionModel;
            if (model == null) { return; }
            int index = AllQuestions.IndexOf(model);
            // Clicking the question already shown does nothing, so its running round is not cut
            // short.
            if(_currentIndex == index)
            {
                return;
            }
            // As with prev and next, the round is ended on the old index before the new one is
            // shown.
            DispatcherUtils.Invoke(new Action(() =>
            {
                EndOfAnswering(false);
                _currentIndex = index;
                UpdateQuestionCtrl(AllQuestions[_currentIndex]);
            })
                );
        }

        /// <summary>
        /// 下一题命令执行
        /// </summary>
        private void NextQuestionCommandExec()
        {
            // NextQuestionCommandCanExec guarantees the index is below Count - 1, so after the
            // increment it still points at a question.
            DispatcherUtils.Invoke(new Action(() =>
                {
                    EndOfAnswering(false);
                    _currentIndex++;
                    UpdateQuestionCtrl(AllQuestions[_currentIndex]);
                })
                );
        }

        /// <summary>
        /// 初始化试卷
        /// </summary>
        public void InitPaper()
        {
	        // Members are loaded before the paper because Groups and _studentsCount must be filled
	        // before the first round starts in UpdateQuestionCtrl; if the member query fails, the
	        // task is closed and the paper is never requested.
	        GetMemberInfo(result =>
	        {
		        if (!result)
		        {
			        _teachTaskInfo.Close();
			        return;
		        }
                LoadPaperInfo();
	        });

        }

        private void LoadPaperInfo()
        {

            // The first resource of the child task is taken as the paper.
            GetPaperInfoReq req = new GetPaperInfoReq
            {
                paperId = _teachChildTask.Resources[0].ContentId
            };

            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetPaperInfoReq, GetPaperInfoResp>().
                GetJsonData(req, (b, resp, ex) =>
                {
                    // A failed call, a missing response or an empty paper list all hide the
                    // loading hint, show the error message, log it and close the task.
                    if (!b || resp == null || CollectionUtils.IsEmpty(resp.paperList))
                    {
                        LoadingVisibility = Visibility.Collapsed;
                        string error = ex == null ? "" : ex.Message;
                        BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(
                            LanguageFactory.LanguageKeys.ClassTest_QueryPaperDetailFailed + "\n" + error,
                            GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                        Log.Write(Log.LogType.Error, "获取试卷信息失败", error, "getPaperInfo");
                        _teachTaskInfo.Close();

                        return;
                    }
                    // Returns the index of the cached question id in the flattened list, or -1
                    // when there is no cached id or it matches no question.
                    int rslt = QuestionModelConverter(resp.paperList[0]);

                    // Runs on the dispatcher because it changes bound properties and builds a WPF
                    // control.
                    Action updateChosen = () =>
                    {
                        // Asks WPF to re-check command availability now that AllQuestions has been
                        // filled.
                        CommandManager.InvalidateRequerySuggested();
                        if (rslt == -1)
                        {
                            // With no question to resume, the first question is shown as Finished,
                            // so UpdateQuestionCtrl loads stored answers and, if none exist for an
                            // answerable type, checks the devices itself and may open a round.
                            _currentIndex = 0;
                            TaskPublishStatus = TeachTaskPublishStatus.Finished;
                            UpdateQuestionCtrl(AllQuestions[_currentIndex]);
                        }
                        else
                        {
                            // The cached question is resumed once and the cache is cleared, so a
                            // later load starts fresh.
                            _currentIndex = rslt;
                            ContextService.AddInDataCtx.CacheQuestionId = null;

                            // The device check runs here, and true is passed as
                            // isConnectionChecked so UpdateQuestionCtrl does not repeat the check
                            // or its message boxes; if the check fails, the question opens as
                            // Finished.
                            bool canStart = CanStartAction();
                            TaskPublishStatus = canStart ? TeachTaskPublishStatus.Published : TeachTaskPublishStatus.Finished;
                            UpdateQuestionCtrl(AllQuestions[_currentIndex], true);
                        }

                        LoadingVisibility = Visibility.Collapsed;
                    };
                    DispatcherUtils.Invoke(updateChosen);
                }
                , true);
        }

        #endregion

        #region 辅助函数


        /// <summary>
        /// 截取结束
        /// </summary>
        /// <param name="needUpdateUi"></param>
        public void EndOfAnswering(bool needUpdateUi = true)
        {
            // When no round is running there is nothing to end; callers passing false (navigation,
            // close) still flush unfinished answer data.
            if (TaskPublishStatus != TeachTaskPublishStatus.Published)
            {
                if (!needUpdateUi)
                {
                    AnswersCacheBiz.Instance.SubmitUnfinishedData(false, false);
                }
                return;
            }

            if (_timer != null)
            {
                _timer.Stop();
            }

            //保存截取时间
            QuestionDetail questionDetailInfo = AllQuestions[_currentIndex].QuestionDetail;
            // The elapsed seconds are stored on the question so UpdateQuestionCtrl can show the
            // total time when the question is shown again.
            questionDetailInfo.TimeForAnswering = _timeCount;

            //保存UI中的数据到服务器
            AnswersCacheBiz.Instance.EndReciveAnswers(_timeCount, !needUpdateUi);

            //更新UI
            TaskPublishStatus = TeachTaskPublishStatus.Finished;
            // Callers that are about to switch or close the question skip the status and time
            // texts, since UpdateQuestionCtrl or closing replaces them anyway.
            if (needUpdateUi)
            {
                if(BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.zh_CN)
                {
                    TaskStatusText = EnumUtils.EnumToString(TaskPublishStatus);
                }
                else
                {
                    TaskStatusText = EnumUtils.EnumToEnglishString(TaskPublishStatus);
                }
                if(_teachTaskInfo.TeachTaskPart == TeachTaskPart.PaperTest)
                {
                    string typelevel = CollectionUtils.IsEmpty(questionDetailInfo.childquestionlist) ? questionDetailInfo.typeLevelLabelName :
                                    Enumerable.First(questionDetailInfo.childquestionlist).typelevellabelname;
                    TaskStatusText = string.Format("{0}-{1}" ,TaskStatusText,typelevel);
                }
                // Shows the final duration, for example 75 seconds as "<label> 01:15".
                SpendTime = FormatTime(_timeCount,"总耗时");
            }
        }

        /// <summary>
        /// 设置CtrlsVisible
        /// </summary>
        public void ResetCtrlsVisible()
        {
            // Returns early on an empty list, since there is no current question to check.
            if (CollectionUtils.IsEmpty(AllQuestions))
            {
                return;
            }

            // Uses the same type rule as PrepareToReceiveAnswers to switch between the answering
            // controls and the tip that the question type is not supported.
            if (QuestionTypeIsAllowToAnswer(AllQuestions[_currentIndex].QuestionDetail))
	        {
		        FunctionCtrlsVisible = Visibility.Visible;
                NotSupportedTipVisible = Visibility.Collapsed;
	        }
	        else
	        {
		        FunctionCtrlsVisible = Visibility.Collapsed;
                NotSupportedTipVisible = Visibility.Visible;
	        }
        }

        /// <summary>
        /// 更新试题控件显示
        /// </summary>
        private void UpdateQuestionCtrl(QuestionModel item, bool isConnectionChecked = false)
        {
            // The loading hint covers the rebuild and is hidden again at the end of this method.
            if (LoadingVisibility == Visibility.Collapsed)
            {
                LoadingVisibility = Visibility.Visible;
            }


            CurQuestionSequence = item.SequenceNo;
            if (QuestionDetailCtrl != null)
            {
                // The old control's handler is removed before a new control replaces it, so the
                // old control no longer reacts to double clicks.
                QuestionDetailCtrl.MouseDoubleClick -= QuestionDetailCtrlOnMouseDoubleClick;
            }

            // The new control's width follows the ActualWidth of the element named svContent,
            // which the binding looks up by that name.
            Binding binding = new Binding("ActualWidth")
            {
                ElementName = "svContent",
                Mode = BindingMode.OneWay
            };
            QuestionDetailCtrl = new QuestionDetailControl
            {
                Height = double.NaN,
                DataContext = item.QuestionDetail,
                CorrectButtonVisibility = Visibility.Hidden,
                IsHideMasktScoreCtrl = true,
                QuestionContext = CurrentContext,
                IsShowTypeLevelAndScore = false,
                QuestionScene = QuestionDetailStyleEnum.ConnectionChecking
            };
            // The binding is applied after construction because the object initializer cannot set
            // a binding.
            BindingOperations.SetBinding(QuestionDetailCtrl, FrameworkElement.WidthProperty, binding);
            QuestionDetailCtrl.MouseDoubleClick += QuestionDetailCtrlOnMouseDoubleClick;
            //未在截取中时，先从服务器加载学生答案
            if(TaskPublishStatus != TeachTaskPublishStatus.Published)
            {
                // Outside a running round, stored answers are fetched first; a fresh round is only
                // opened when nothing was stored, the type is answerable, the caller has not
                // already done the device check, and CanStartAction passes.
                bool ishaveLoadedFromServer = AnswersCacheBiz.Instance.LoadStudentAnswersFromServer(item.QuestionDetail, PublishId, _classId);
                if (!ishaveLoadedFromServer && QuestionTypeIsAllowToAnswer(item.QuestionDetail))
                {
                    if (!isConnectionChecked && CanStartAction())
                    {
                        TaskPublishStatus = TeachTaskPublishStatus.Published;
                    }
                }
            }  

            string exStr = "";
            // The status text is built from the status reached above, so a round opened here
            // already reads as published.
            if(BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.zh_CN)
            {
                exStr = EnumUtils.EnumToString(TaskPublishStatus);
            }
            else
            {
                 exStr = EnumUtils.EnumToEnglishString(TaskPublishStatus);
            }
            if(_teachTaskInfo.TeachTaskPart == TeachTaskPart.PaperTest)
            {
                string typelevel = CollectionUtils.IsEmpty(item.QuestionDetail.childquestionlist) ? item.QuestionDetail.typeLevelLabelName :
                                Enumerable.First(item.QuestionDetail.childquestionlist).typelevellabelname;
                TaskStatusText = string.Format("{0}-{1}" ,exStr ,typelevel);
            }
            else
            {
                TaskStatusText = exStr;
            }

            // A question that has never been timed shows no duration; a timed one shows its stored
            // total.
            SpendTime = item.QuestionDetail.TimeForAnswering <= 0
                ? string.Empty
                : FormatTime(item.QuestionDetail.TimeForAnswering, LanguageFactory.LanguageKeys.ClassTest_TotalTime);

            // Pending answer data is submitted before PrepareToReceiveAnswers may start a new
            // round on this question.
            AnswersCacheBiz.Instance.SubmitUnfinishedData(true, false);
            PrepareToReceiveAnswers(item.QuestionDetail);
            LoadingVisibility = Visibility.Collapsed;
        }

	    /// <summary>
	    /// 准备接收客户端回传的答题结果
	    /// </summary>
	    private void PrepareToReceiveAnswers(QuestionDetail question)
	    {
		    // Unsupported types only switch visibility; no round, timer or progress is started for
		    // them.
		    if (QuestionTypeIsAllowToAnswer(question))
		    {
			    FunctionCtrlsVisible = Visibility.Visible;
                NotSupportedTipVisible = Visibility.Collapsed;
			    // A round starts only when the status is Published; for Finished questions this
			    // method only sets control visibility.
			    if (TaskPublishStatus == TeachTaskPublishStatus.Published)
			    {
				    // All student ids across the loaded groups are flattened into one list; Groups
				    // comes from GetMemberInfo, so members must be loaded before any round starts.
				    List<string> studentIds =Groups.SelectMany(ratioGroupInfo=>ratioGroupInfo.studentList,(ratioGroupInfo,resultModel)=> resultModel.studentId).ToList();
				    AnswersCacheBiz.Instance.StartReceiveAnswers(question, PublishId, studentIds);

				    //显示当前进度
				    CurrentProgressText = string.Format("0/{0}", _studentsCount);

				    //启动计时器
				    _timeCount = 0;
				    // A new timer is created for each answering round. The previous one is stopped
				    // in EndOfAnswering, or in RedoCommandExec when a round is restarted.
				    _timer = new DispatcherTimer { Interval = new TimeSpan(TimeSpan.TicksPerSecond) };
				    // Each tick adds one second to _timeCount and refreshes the time and progress
				    // texts.
				    _timer.Tick += Timer_Tick;
				    _timer.Start();
			    }
		    }
		    else
		    {
			    FunctionCtrlsVisible = Visibility.Collapsed;
                NotSupportedTipVisible = Visibility.Visible;
		    }
	    }


	    /// <summary>
	    /// A composite question is judged by its first child, which for a split question is its
	    /// only child.
	    /// </summary>
	    private bool QuestionTypeIsAllowToAnswer(QuestionDetail question)
	    {
		    string typelevel;
		    int itemLength;
		    // Both the type level and the option count come from the same source, the question
		    // itself or its first child.
		    if (CollectionUtils.IsEmpty(question.childquestionlist))
		    {
			    typelevel = question.typelevel;
                itemLength = question.itemlist == null ? 0 : question.itemlist.Length;
		    }
		    else
		    {
			    Childquestionlist child = question.childquestionlist[0];
			    typelevel = child.typelevel;
                itemLength = child.itemlist == null ? 0 : child.itemlist.Length;
		    }

		    // Only single choice, multiple choice and true/false questions with at most 10 options
		    // qualify; a multiple choice question with 11 options is refused.
		    return (typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.SingQuestion) ||
		            typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.MultipleQuestion) ||
		            typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.JudgeQuestion))
               && itemLength <= 10;
	    }

	    /// <summary>
        /// 检查是否可以开始点名
        /// </summary>
        /// <returns></returns>
        private bool CanStartAction()
        {
            // Each failed check shows its own message box before returning false, so callers only
            // need to act on the result.
            var isConnection = BusinessFactory.GetInstance().GetAnswerDeviceService().IsConnection();
            if (!isConnection)
            {
                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(
                GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_DeviceDisconnect, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return false;
            }
            // The student count reported here only decides whether a round may start; the count
            // used for progress is _studentsCount from GetMemberInfo.
            int studentsCount = BusinessFactory.GetInstance().
		    GetAnswerDeviceBusinessService().GetStudentsCount();

            if (studentsCount==0)
            {
                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(
                    LanguageFactory.LanguageKeys.ClassTest_NotFindBindedKeypad, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 计时器Tick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Timer_Tick(object sender, EventArgs e)
        {
            // One tick is one second, so _timeCount holds the elapsed whole seconds of the round.
            _timeCount++;
            SpendTime = FormatTime(_timeCount, LanguageFactory.LanguageKeys.ClassTest_SpentTime);

            int submitedCount = AnswersCacheBiz.Instance.GetSubmitedCount();
            // The submitted share is shown as a rounded percentage; 12 of 40 students gives 30 and
            // the text "12/40".
            CurrentProgress = Math.Round((double)submitedCount / _studentsCount * 100, 0);
            CurrentProgressText = string.Format("{0}/{1}", submitedCount, _studentsCount);
        }

        /// <summary>
        /// 格式化时间
        /// </summary>
        /// <param name="seconds"></param>
        /// <param name="exString"></param>
        /// <returns></returns>
        private string FormatTime(int seconds, string exString)
        {
            string str;
            // The seconds are turned into a TimeSpan so hours, minutes and seconds can be read as
            // separate fields.
            TimeSpan span = new TimeSpan(0, 0, seconds);
            // Hours are shown only when present: 3725 seconds gives "<label> 01:02:05", 65 seconds
            // gives "<label> 01:05"; whole days are not printed, because Hours only holds the part
            // below a day.
            if (span.Hours > 0)
            {
                str = string.Format("{0} {1:00}:{2:00}:{3:00}"
                   , exString
                   , span.Hours
                   , span.Minutes
                   , span.Seconds);
            }
            else
            {
                str = string.Format("{0} {1:00}:{2:00}"
                    , exString
                    , span.Minutes
                    , span.Seconds);
            }
            return str;
        }
        /// <summary>
        /// 把试题详情模型转成界面模型
        /// </summary>
        /// <param name="paper"></param>
        private int QuestionModelConverter(PaperList paper)
        {
            // Stays -1 unless a question or child id equals the cached question id.
            int index = -1;
            string findId = ContextService.AddInDataCtx.CacheQuestionId;

            // Flattens levels, then chapters, then questions into one list in paper order.
            var questionQuery = from l in paper.paperLevelList
                         from c in l.paperChapterList
                         from q in c.paperQuestionList
                         select q;
            var paperQuestions = questionQuery.ToList();


            DispatcherInvoke(new Action(() =>
                {
                    // The collection is replaced on the dispatcher so bound views follow the new
                    // instance before items are added.
                    AllQuestions = new ObservableCollection<QuestionModel>();
                }));
            int i = 1;
            foreach (var q0 in paperQuestions)
            {
                // Each paper question is converted to the detail model by the paper service before
                // numbering.
                var q = CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.Paper.IPaperServiceFactory>().GetPaperService.ConvertQuestion(q0);

                if (CollectionUtils.IsEmpty(q.childquestionlist))
                {
                    // Plain questions take the running number; for example the first of them
                    // becomes "1".
                    q.questionsequence = i.ToString();

                    DispatcherInvoke(new Action(() =>
                    {
                        AllQuestions.Add(new QuestionModel
                        {
                            SequenceNo = i.ToString(),
                            QuestionDetail = q
                        });
                        //获取当前题目索引
                        if (findId == q.questionid)
                        {
                            index = AllQuestions.Count - 1;
                        }
                    })
                    );
                }
                else
                {
                    // A composite question number i is split into one entry per child, numbered
                    // "i.j"; for example, a second question with three children gives "2.1", "2.2"
                    // and "2.3".
                    q.ParentQuestionSequence = i.ToString();
                    q.questionsequence = i.ToString();
                    var childQuestions = q.childquestionlist;
                    // The child list is cleared before copying, so each copy starts without
                    // children and then gets only its own child.
                    q.childquestionlist = null;
                    int j = 1;
                    foreach (var question in childQuestions)
                    {
                        // Each child gets its own copy of the parent, so setting one copy's child
                        // list leaves the other entries unchanged.
                        QuestionDetail q1 = JsonConvertUtils.CopyObject(q);

                        question.sequenceno = j.ToString();
                        q1.childquestionlist = new ObservableCollection<Childquestionlist> { question };
                        DispatcherInvoke(new Action(() => 
                        {
                            AllQuestions.Add(new QuestionModel
                            {
                                SequenceNo = i + "." + j,
                                QuestionDetail = q1
                            });
                            //获取当前子题目索引
                            if (findId == question.childid)
                            {
                                // A child is matched by its childid, while a plain question is
                                // matched by its questionid.
                                index = AllQuestions.Count - 1;
                            }
                        })
                        );
                        j++;
                    }
                }
                i++;
            }
            return index;
        }

        /// <summary>
        /// 获取应参与任务的成员信息
        /// </summary>
        private void GetMemberInfo(Action<bool> callback)
        {

            // The count is rebuilt from scratch on each call and ends up as the sum of all
            // non-empty groups.
            _studentsCount = 0;

                var req = new GetSubTaskGroupInfoReq
                {
                    courseTaskId = _teachChildTask.CourseTaskId,
                    subCourseTaskId = _teachChildTask.TaskId,
                    secondActivityType = _teachChildTask.SecondTeachTaskType
                };
                BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetSubTaskGroupInfoReq, GetSubTaskGroupInfoResp>().
                    GetJsonData(req, (result, resp, ex) =>
                    {
                        // Each failure path shows a message and reports false, which makes
                        // InitPaper close the task.
                        if (!result)
                        {
                            BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.ClassTest_GetApplicableInfoFailed,GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                            Log.Write(Log.LogType.Error,"获取任务适用对象详情出错" ,ex == null ? "" : ex.Message,"");
                            if (callback != null) callback(false);
                            return;
                        }
                        if (resp==null||resp.classList == null)
                        {
                            BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.ClassTest_NotFindApplicableStudentInfo,GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                            if (callback != null) callback(false);
                            return;
                        }

                        // Only the class set through SetClassId is used; a missing class or group
                        // list counts as having no students.
                        var classInfo = resp.classList.FirstOrDefault(o => o.classId.Equals(_classId));
                        if (classInfo == null || classInfo.groupList == null)
                        {
                            BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.ClassTest_NotFindApplicableStudentInfo,GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                            if (callback != null)
                                callback(false);
                            return;
                        }
                        // Groups without students are skipped; groups of 5, 0 and 7 students give
                        // two entries and a count of 12.
                        foreach (var group in classInfo.groupList)
                        {
                            var students = group.student4GroupList.Select(o => new TaskResultModel
                            {
                                studentId = o.studentId,
                                studentName = o.studentName
                            }).ToObservableCollection();

                            if (students != null && students.Count > 0)
                            {
                                _studentsCount += students.Count;
                                Groups.Add(new RatioGroupInfo
                                {
                                    groupId = group.groupId,
                                    groupName = group.groupName,
                                    studentList = students
                                });
                            }
                        }
                        if(callback != null)
                            callback(true);
                    } ,true);

        }

        public QuestionDetail GetCurrentQuestionDetail()
        {
            // Returns the entry at _currentIndex, which is a split copy holding one child for
            // composite questions.
            return AllQuestions[_currentIndex].QuestionDetail;
        }

        #endregion

        #region 查看资源
        /// <summary>
        /// 浏览详细资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void QuestionDetailCtrlOnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only images are handled, and only those inside a parent RichTextBox named
            // RichTextBoxTitle; other double clicks are ignored.
            Image img = e.OriginalSource as Image;
            if (img == null)
            {
                return;
            }
            if (VisualTreeUtils.GetParentObject<RichTextBox>(img, "RichTextBoxTitle") == null)
            {
                return;
            }

            var textBox = img;
            // The image source URI becomes the resource address, and its file extension is taken
            // from that string.
            var imgStr = textBox.Source.ToString();

            var resourceInfo = new ResourceInfo
            {
                EncryptInfo = new ResourceEncryptInfo
                {
                    EncryptState = ResourceEncryptStatus.GetNotDecryption()
                },
                TypeInfo = new ResourceTypeInfo
                {
                    FileExtension = FileUtils.GetFileExtNonePoint2(imgStr),
                    TypeHot = HotType.Image,
                    TypeFile = FormatType.Picture
                },
                UriInfo = new ResourceUriInfo
                {
                    IsStream = false,
                    Uri = imgStr
                }
            };
            var service = CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>();
            // Opens the picture in the media viewer as a single, non-stream image resource.
            service.LoadMedia(
                resourceInfo
                , ResourceShowType.SingleFile
                , null
                , ResourceJoint.FromOwnData
                , ResourceLevel.None
                );
        }
        #endregion
        #region 设置初始化


        public void SetTeachTaskInfo(TeachTaskInfo teachTaskInfo)
        {
            _teachTaskInfo = teachTaskInfo;
        }

        public void SetChildTaskInfo(TeachChildTaskInfo teachChildTaskInfo)
        {
            _teachChildTask = teachChildTaskInfo;
            Title = teachChildTaskInfo.Title;
            // Needs SetClassId first, because the publish class is found by _classId; First throws
            // if no publish class matches.
            TeachTaskPublishClass publishClass = _teachChildTask.TeachTaskPublishClasses.First(o => o.ClassId.Equals(_classId));
            PublishId = publishClass.PublishId;
        }

        public void SetClassId(string classId)
        {
            _classId = classId;
        }
        #endregion
        #region 清理
        public override void Dispose()
        {

            // A running round is stopped and its answers ended here, since closing the window does
            // not go through navigation.
            if (TaskPublishStatus == TeachTaskPublishStatus.Published)
            {
                if (_timer != null)
                {
                    _timer.Stop();
                }
                AnswersCacheBiz.Instance.EndReciveAnswers(_timeCount, false);
            }
            if (QuestionDetailCtrl != null)
            {
                // The handler is removed so the control built last no longer refers to this view
                // model.
                QuestionDetailCtrl.MouseDoubleClick -= QuestionDetailCtrlOnMouseDoubleClick;
            }
            // Pending answer data is submitted on every dispose, whether or not a round was
            // running.
            AnswersCacheBiz.Instance.SubmitUnfinishedData(true, false);
            base.Dispose();
        }
        #endregion
    }
}
