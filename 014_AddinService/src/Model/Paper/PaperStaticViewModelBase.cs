/*
 * A view model for one question's answer statistics in a paper. InitResourceInfo takes a
 * ResourceInfo and reads two things from it. The first is a PaperStaticParam holding the class,
 * publish and level data, flattened into QuestionInfoList. The second is a
 * GetQuestionAnswerStatsResp, which InitGroupInfo turns into per-group student lists by result.
 * QuestionAnswerStatsRespConvert then fills the question detail, counts, sequence numbers, blank
 * list and wrong-option list. Clicks on a count filter (AiRadCommandComplate) or a blank
 * (ChangeBlankClick) refill UserAnswerInfoList from that response and switch GroupInfoList between
 * the prepared lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AddinService.Enum.Question;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using static AddinService.Interface.CoreService;
using AddinService.Interface.TeachCenter;
using AddinService.Model.Resource;
using AddinService.Model.ResourcePlayer;
using RalmeNix.Core;
using RalmeNix.JsonModel.Paper.QuestionAnswerStats;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.JsonModel.TaskRecord.getQuestionAnswer;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.ViewModel;
using MelroRex.LaunchUtils;
using UserAnswerInfo = RalmeNix.JsonModel.Paper.QuestionAnswerStats.GetQuestionAnswerStatsResp.UserAnswerInfo;
using BlankInfo = RalmeNix.JsonModel.Paper.QuestionAnswerStats.GetQuestionAnswerStatsResp.BlankInfo;
using ErrorAnswer = RalmeNix.JsonModel.Paper.QuestionAnswerStats.GetQuestionAnswerStatsResp.ErrorAnswer;
using QuestionAnswerInfo = RalmeNix.JsonModel.Paper.QuestionAnswerStats.GetQuestionAnswerStatsResp.QuestionAnswerInfo;

namespace AddinService.Model.Paper
{
    /// <summary>
    /// Holds all state as notifying properties so the view can bind to them. AiRadCommandComplate
    /// is virtual, so derived view models can replace what a count click does.
    /// </summary>
    public class PaperStaticViewModelBase : ViewModelBase
    {
        /// <summary>
        /// 人数统计数据模型
        /// </summary>
        private AllQuestionResultNumInfo _questionResultNumInfo;

        /// <summary>
        /// Built fresh by each QuestionAnswerStatsRespConvert call. It holds the right, wrong,
        /// unsubmitted and unapproved counts as strings. For a question with children it describes
        /// the first child and records the parent id. ChangeBlankClick later overwrites three of
        /// its counts with values for one blank.
        /// </summary>
        public AllQuestionResultNumInfo QestionResultNumInfo
        {
            get { return _questionResultNumInfo; }
            set
            {
                _questionResultNumInfo = value;
                RaisePropertyChanged("QestionResultNumInfo");
            }
        }

        /// <summary>
        /// 查询答案信息接口返回数据
        /// </summary>
        public GetQuestionAnswerStatsResp QuestionAnswerStatsResp { get; set; }

        /// <summary>
        /// 获取题目详情接口返回的数据
        /// </summary>
        private GetQuestionDetailResp.Question _questionDetail;

        /// <summary>
        /// Produced from QuestionAnswerStatsResp.question by StudentAnswerStatsConvert.
        /// QuestionAnswerStatsRespConvert writes its questionsequence and first child's sequenceno,
        /// so a QuestionDetail must already be set before that method runs with
        /// isChangeQuestionDetail false.
        /// </summary>
        public GetQuestionDetailResp.Question QuestionDetail
        {
            get { return _questionDetail; }
            set
            {
                _questionDetail = value;
                RaisePropertyChanged("QuestionDetail");
            }
        }

        /// <summary>
        /// 学生列表数据集合
        /// </summary>
        private ObservableCollection<UserAnswerInfo> _userAnswerInfoList;

        /// <summary>
        /// The students shown for the current filter. The click handlers clear and refill this same
        /// collection rather than replacing it, so bound views keep their source; it is only
        /// created when still null.
        /// </summary>
        public ObservableCollection<UserAnswerInfo> UserAnswerInfoList
        {
            get { return _userAnswerInfoList; }
            set
            {
                _userAnswerInfoList = value;
                RaisePropertyChanged("UserAnswerInfoList");
            }
        }

        /// <summary>
        /// 空列表数据集合
        /// </summary>
        private ObservableCollection<BlankInfo> _blankInfoList;

        /// <summary>
        /// Set only for blank questions, or for listening and reading questions whose first child
        /// is a blank question. For any other type it keeps whatever it held before.
        /// AiRadCommandComplate reads its isChecked entries.
        /// </summary>
        public ObservableCollection<BlankInfo> BlankInfoList
        {
            get { return _blankInfoList; }
            set
            {
                _blankInfoList = value;
                RaisePropertyChanged("BlankInfoList");
            }
        }

        /// <summary>
        /// The group list currently on screen. The click handlers point it at one of the prepared
        /// lists below or at a list computed by the blank helper. It is not filled from data by
        /// itself.
        /// </summary>
        private ObservableCollection<GroupInfoModel> _groupInfoList;

        public ObservableCollection<GroupInfoModel> GroupInfoList
        {
            get { return _groupInfoList; }
            set
            {
                _groupInfoList = value;
                RaisePropertyChanged("GroupInfoList");
            }
        }

        /// <summary>
        /// Groups holding students whose result equals ResultEnum.Right; built by
        /// InitRightGroupInfoList and shown for the "Right" filter.
        /// </summary>
        private ObservableCollection<GroupInfoModel> _rightGroupInfoList;

        public ObservableCollection<GroupInfoModel> RightGroupInfoList
        {
            get { return _rightGroupInfoList; }
            set
            {
                _rightGroupInfoList = value;
                RaisePropertyChanged("RightGroupInfoList");
            }
        }

        /// <summary>
        /// Built by InitNotAnswerGroupInfoList and shown for the "UnSubmit" filter.
        /// </summary>
        private ObservableCollection<GroupInfoModel> _notAnswerGroupInfoList;

        public ObservableCollection<GroupInfoModel> NotAnswerGroupInfoList
        {
            get { return _notAnswerGroupInfoList; }
            set
            {
                _notAnswerGroupInfoList = value;
                RaisePropertyChanged("NotAnswerGroupInfoList");
            }
        }

        /// <summary>
        /// Students with hasSubmit False and an empty result, built by InitUnMarkGroupInfoList and
        /// shown for the "UnApproved" filter.
        /// </summary>
        private ObservableCollection<GroupInfoModel> _unMarkGroupInfoList;

        public ObservableCollection<GroupInfoModel> UnMarkGroupInfoList
        {
            get { return _unMarkGroupInfoList; }
            set
            {
                _unMarkGroupInfoList = value;
                RaisePropertyChanged("UnMarkGroupInfoList");
            }
        }

        /// <summary>
        /// Students whose result equals ResultEnum.Wrong, with no hasSubmit test. Shown for
        /// "WrongAll" only when the question's template status is 2.
        /// </summary>
        private ObservableCollection<GroupInfoModel> _errorGroupInfoList;

        public ObservableCollection<GroupInfoModel> ErrorGroupInfoList
        {
            get { return _errorGroupInfoList; }
            set
            {
                _errorGroupInfoList = value;
                RaisePropertyChanged("UnMarkGroupInfoList");
            }
        }

        /// <summary>
        /// One entry per distinct wrong answer rather than per class group, each carrying a display
        /// name and a ratio string; built by InitWrongAnswerGroupInfoList.
        /// </summary>
        private ObservableCollection<GroupInfoModel> _wrongAnswerGroupInfoList;

        public ObservableCollection<GroupInfoModel> WrongAnswerGroupInfoList
        {
            get { return _wrongAnswerGroupInfoList; }
            set
            {
                _wrongAnswerGroupInfoList = value;
                RaisePropertyChanged("WrongAnswerGroupInfoList");
            }
        }

        /// <summary>
        /// Copies of the response's wrong answers, filled only for single, multiple and judge
        /// questions or reading and listening parents whose first child is one of those.
        /// </summary>
        private ObservableCollection<ErrorAnswer> _errorAnswerList;

        public ObservableCollection<ErrorAnswer> ErrorAnswerList
        {
            get { return _errorAnswerList; }
            set
            {
                _errorAnswerList = value;
                RaisePropertyChanged("ErrorAnswerList");
            }
        }

        /// <summary>
        /// Starts collapsed. QuestionAnswerStatsRespConvert makes it visible when the paper has
        /// more than one level, and nothing here sets it back.
        /// </summary>
        private Visibility _layerCtrlVisibility = Visibility.Collapsed;

        public Visibility LayerCtrlVisibility
        {
            get { return _layerCtrlVisibility; }
            set
            {
                _layerCtrlVisibility = value;
                RaisePropertyChanged("LayerCtrlVisibility");
            }
        }

        /// <summary>
        /// 分层ctrl层级显示的值
        /// </summary>
        private string _layerName;

        /// <summary>
        /// Written by GetSortQuestionSequence with the levelName of the level that contains the
        /// current question.
        /// </summary>
        public string LayerName
        {
            get { return _layerName; }
            set
            {
                _layerName = value;
                RaisePropertyChanged("LayerName");
            }
        }

        private Visibility _studentAnswerStatsVisibility = Visibility.Collapsed;

        /// <summary>
        /// 学生统计数据显示控件
        /// </summary>
        public Visibility StudentAnswerStatsVisibility
        {
            get { return _studentAnswerStatsVisibility; }
            set
            {
                _studentAnswerStatsVisibility = value;
                RaisePropertyChanged("StudentAnswerStatsVisibility");
            }
        }

        /// <summary>
        /// 右边的点击命令
        /// </summary>
        public ICommand AiRadCommand { get; set; }

        /// <summary>
        /// 空列表的点击命令
        /// </summary>
        public ICommand BlankChangeCommand { get; set; }

        /// <summary>
        /// 创建话题的命令
        /// </summary>
        public ICommand CreateTopicCommand { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public PaperStaticViewModelBase()
        {
            // Only AiRadCommand and CreateTopicCommand are wired here. The string command
            // parameter reaches AiRadCommandComplate as the filter name ("Right", "UnApproved",
            // "UnSubmit" or "WrongAll").
            AiRadCommand = new RelayCommand<string>(AiRadCommandComplate);
            CreateTopicCommand = new RelayCommand(CreateTopic);
        }

        /// <summary>
        /// 当前资源选中的层级对象
        /// </summary>
        public AllQuestionResultNumInfo CurQuestionResultNumInfo { get; set; }

        private bool _isSelectStudentAnswerDetail;

        public bool IsSelectStudentAnswerDetail
        {
            get { return _isSelectStudentAnswerDetail; }
            set
            {
                _isSelectStudentAnswerDetail = value;
                RaisePropertyChanged("IsSelectStudentAnswerDetail");
            }
        }

        /// <summary>
        /// 资源上下文详细对象
        /// </summary>
        public ResourceInfo ResourceDetail { get; set; }

        /// <summary>
        /// 控件的静态参数
        /// </summary>
        public PaperStaticParam StaticParam { get; set; }

        /// <summary>
        /// 点评状态的参数对象
        /// </summary>
        public QuestionEvaluateParam EvaluateParam { get; set; }

        /// <summary>
        /// 试卷层级集合
        /// </summary>
        public List<AllLevelResultInfo> paperLevelList { get; set; }

        /// <summary>
        /// 所有小题ID集合
        /// </summary>
        public List<QuestionAnswerInfo> QuestionInfoList { get; set; }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="resourceInfo"></param>
        public void InitResourceInfo(ResourceInfo resourceInfo)
        {
            // The ResourceDetail must be set before CreateTopic runs, since that method checks its
            // UsageEnvironment.
            ResourceDetail = resourceInfo;
            // Reserve is cast with as, so a missing or different reserve object leaves
            // StaticParam, EvaluateParam and the level data untouched instead of throwing.
            var staticPr = resourceInfo.AddInfo.Reserve as PaperStaticParam ;

            if (staticPr != null)
            {
                StaticParam = staticPr;
                // Question ids are taken from QuestionResultInfo when present and left null
                // otherwise, so an evaluate parameter exists even without a selected question.
                EvaluateParam = new QuestionEvaluateParam
                {
                    ClassId = staticPr.ClassId,
                    PublishId = staticPr.PublishId,
                    EvaluateClosed = staticPr.EvaluateClosed,
                    QuestionId = staticPr.QuestionResultInfo != null ? staticPr.QuestionResultInfo.questionId : null,
                    ParentQuestionId = staticPr.QuestionResultInfo != null ? staticPr.QuestionResultInfo.parentQuestionId : null
                };
                // With an empty or null PaperLevelList, paperLevelList and QuestionInfoList keep
                // their earlier values. GetSortQuestionSequence then falls back to the sequence
                // 1,1 when those are also null or empty.
                if (CollectionUtils.IsNotEmpty(staticPr.PaperLevelList))
                {
                    paperLevelList = staticPr.PaperLevelList;
                    // Flattens every level's questions in level order into id pairs. For levels A
                    // = [q1, q2] and B = [q3], this gives q1, q2, q3, and GetSortedQuestionIndex
                    // returns positions in that order.
                    QuestionInfoList = new List<QuestionAnswerInfo>();
                    foreach (var levelInfo in paperLevelList)
                    {
                        if (levelInfo.questionResultNumInfoList != null && levelInfo.questionResultNumInfoList.Count > 0)
                        {
                            foreach (var questionNumInfo in levelInfo.questionResultNumInfoList)
                            {
                                QuestionInfoList.Add(new QuestionAnswerInfo { parentQuestionId = questionNumInfo.parentQuestionId, questionId = questionNumInfo.questionId });
                            }
                        }
                    }
                }
            }

            //doing:学生答题情况
            if (resourceInfo.ResourceDetails is GetQuestionAnswerStatsResp)
            {
                QuestionAnswerStatsResp = resourceInfo.ResourceDetails as GetQuestionAnswerStatsResp;
                // InitGroupInfo must run first. InitWrongAnswerGroupInfoList moves the "other"
                // wrong answer to the end of errorAnswerList, and the ErrorAnswerList copy made in
                // the conversion then follows that order.
                InitGroupInfo();
                QuestionAnswerStatsRespConvert();
            }
            
        }

        #region doing：题目详情和学生答案

        /// <summary>
        /// 题目详情和学生答案数据转换
        /// </summary>
        /// <param name="isChangeQuestionDetail">是否改变_questionDetail</param>
        public void QuestionAnswerStatsRespConvert(bool isChangeQuestionDetail = true)
        {
            // Without a response or its question there is nothing to convert, and all display
            // properties keep their previous values.
            if (QuestionAnswerStatsResp == null || QuestionAnswerStatsResp.question == null) {return;}
            if (isChangeQuestionDetail)
            {
                // The setter always raises a change, so clearing first makes bindings see a null
                // before the newly converted question object.
                QuestionDetail = null;
                QuestionDetail = StudentAnswerStatsConvert.StudentAnswerStatsQuestionConvertDetailQuestion(QuestionAnswerStatsResp.question);
            }
            #region 学生回答列表

            UserAnswerInfoList = new ObservableCollection<UserAnswerInfo>();

            // The counts are the response's integers turned to strings. At this point they
            // describe the whole question, while the id, type and auto-mark fields may be replaced
            // by the first child's just below.
            QestionResultNumInfo = new AllQuestionResultNumInfo
            {
                questionId = QuestionAnswerStatsResp.question.questionId,
                questionType = QuestionAnswerStatsResp.question.typeLevel,
                isAutoMark = QuestionAnswerStatsResp.question.isAutoMark,
                correctNum = QuestionAnswerStatsResp.rightNum.ToString(),
                incorrectNum = QuestionAnswerStatsResp.errorNum.ToString(),
                undoNum = QuestionAnswerStatsResp.unsubmitNum.ToString(),
                unApproved = QuestionAnswerStatsResp.unApproved.ToString()
            };

            // For a composite question the statistics are tied to its first child: the child
            // becomes questionId and the original question becomes parentQuestionId, which
            // GetSortQuestionSequence then looks up.
            if (CollectionUtils.IsNotEmpty(QuestionAnswerStatsResp.question.childQuestionList))
            {
                QestionResultNumInfo.questionId = QuestionAnswerStatsResp.question.childQuestionList[0].childId;
                QestionResultNumInfo.parentQuestionId = QuestionAnswerStatsResp.question.questionId;
                QestionResultNumInfo.questionType = QuestionAnswerStatsResp.question.childQuestionList[0].typeLevel;
                QestionResultNumInfo.isAutoMark = QuestionAnswerStatsResp.question.childQuestionList[0].isAutoMark;
            }
            // A single level needs no level selector, so the control is shown only from two levels
            // up.
            if (null != paperLevelList && paperLevelList.Count > 1)
            {
                LayerCtrlVisibility = Visibility.Visible;
            }

            // This initial value is replaced by both branches below.
            QuestionDetail.questionsequence = "1";
            // This returns the question's position within its level, plus, for a question that has
            // a parent, its position among its siblings. A child question q3 under parent P, at
            // sibling position 2 and top position 2, gives [2, 2].
            List<int> indexs = GetSortQuestionSequence(QestionResultNumInfo.questionId);
            // A plain question takes only the first number. With children, the second number
            // numbers the first child in the detail, so the detail always shows the child that the
            // statistics belong to.
            if (QuestionDetail.childquestionlist == null || QuestionDetail.childquestionlist.Count <= 0)
            {
                QuestionDetail.questionsequence = indexs[0].ToString();
            }
            else
            {
                QuestionDetail.questionsequence = indexs[0].ToString();
                QuestionDetail.childquestionlist[0].sequenceno = indexs[1].ToString();
            }
            
            //填空题特殊处理
            if (QuestionAnswerStatsResp.question.typeLevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.BlankQuestion))
            {
                // Each blank of the answer list becomes a BlankInfo entry, through
                // QuestionAnswerStatsHelp, for the blank selector.
                BlankInfoList = QuestionAnswerStatsHelp.GetBlankInfoList(QuestionAnswerStatsResp.question.answerlist);
            }

            if (QuestionAnswerStatsResp.question.typeLevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.ListeningQuestion) ||
                QuestionAnswerStatsResp.question.typeLevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.ReadingQuestion))
            {
                // For reading and listening parents only the first child's type decides, matching
                // the statistics that were tied to that child above.
                if (CollectionUtils.IsNotEmpty(QuestionAnswerStatsResp.question.childQuestionList))
                {
                    if (QuestionAnswerStatsResp.question.childQuestionList[0].typeLevel ==
                        EnumUtils.EnumToString(QuestionTypeLevelEnum.BlankQuestion))
                    {
                        BlankInfoList =
                            QuestionAnswerStatsHelp.GetBlankInfoList(
                                QuestionAnswerStatsResp.question.childQuestionList[0].answerlist);
                    }
                }
            }
            #endregion

            #region 错误集合

            // A new collection is assigned on every conversion, so a question of another type ends
            // with an empty list rather than the previous question's errors.
            ErrorAnswerList = null;
            ErrorAnswerList = new ObservableCollection<ErrorAnswer>();
            // Only choice and judge questions have discrete wrong options to list; other direct
            // types leave the list empty.
            if (QuestionAnswerStatsResp.question.typeLevel ==
                EnumUtils.EnumToString(QuestionTypeLevelEnum.SingQuestion)
                || QuestionAnswerStatsResp.question.typeLevel ==
                EnumUtils.EnumToString(QuestionTypeLevelEnum.MultipleQuestion)
                || QuestionAnswerStatsResp.question.typeLevel ==
                EnumUtils.EnumToString(QuestionTypeLevelEnum.JudgeQuestion))
            {
                if (QuestionAnswerStatsResp.errorAnswerList != null &&
                    QuestionAnswerStatsResp.errorAnswerList.Any())
                {
                    foreach (var errorAnswer in QuestionAnswerStatsResp.errorAnswerList)
                    {
                        // Only the count, content and multiple flag are copied into new objects,
                        // so the displayed items are separate from the response's entries.
                        ErrorAnswer errorAnswerCopy = new ErrorAnswer
                        {
                            selectorCount = errorAnswer.selectorCount,
                            content = errorAnswer.content,
                            isMultiple = errorAnswer.isMultiple,
                        };
                        ErrorAnswerList.Add(errorAnswerCopy);
                    }
                }
            }
            else if (QuestionAnswerStatsResp.question.typeLevel ==
                EnumUtils.EnumToString(QuestionTypeLevelEnum.ListeningQuestion)
                || QuestionAnswerStatsResp.question.typeLevel ==
                EnumUtils.EnumToString(QuestionTypeLevelEnum.ReadingQuestion))
            {
                // This is the same choice-type check as above, applied to the first child of a
                // reading or listening parent.
                if (CollectionUtils.IsNotEmpty(QuestionAnswerStatsResp.question.childQuestionList))
                {
                    if (QuestionAnswerStatsResp.question.childQuestionList[0].typeLevel ==
                        EnumUtils.EnumToString(QuestionTypeLevelEnum.SingQuestion) ||
                        QuestionAnswerStatsResp.question.childQuestionList[0].typeLevel ==
                        EnumUtils.EnumToString(QuestionTypeLevelEnum.MultipleQuestion) ||
                        QuestionAnswerStatsResp.question.childQuestionList[0].typeLevel ==
                        EnumUtils.EnumToString(QuestionTypeLevelEnum.JudgeQuestion))
                    {
                        if (QuestionAnswerStatsResp.errorAnswerList != null &&
                            QuestionAnswerStatsResp.errorAnswerList.Any())
                        {
                            foreach (var errorAnswer in QuestionAnswerStatsResp.errorAnswerList)
                            {
                                ErrorAnswer errorAnswerCopy = new ErrorAnswer
                                {
                                    selectorCount = errorAnswer.selectorCount,
                                    content = errorAnswer.content,
                                    isMultiple = errorAnswer.isMultiple,
                                };
                                ErrorAnswerList.Add(errorAnswerCopy);
                            }
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// 改变排序题的排序序号
        /// </summary>
        /// <param name="questionId"></param>
        public List<int> GetSortQuestionSequence(string questionId)
        {
            // The result holds the position in the level, then the position among siblings. It has
            // two numbers for fallbacks and child questions, and one number for a found top-level
            // question.
            var idx = new List<int>();
            //doing:说明多份试卷评阅，也就是一共只有一层
            if (QuestionInfoList == null || QuestionInfoList.Count <= 0)
            {
                idx.Add(1);
                idx.Add(1);
                return idx;
            }
            // GetSortedQuestionIndex gives -1 only for an empty QuestionInfoList, which already
            // returned above, and 0 for an unknown id. This test therefore passes whenever
            // paperLevelList is set.
            if (GetSortedQuestionIndex(questionId) != -1 && paperLevelList != null)
            {
                List<AllQuestionResultNumInfo> selectQuestionList = null;
                AllLevelResultInfo curAllLevelResultInfo = null;
                List<string> pidList;
                int questionIndex;
                // Finds the first level that contains the id, and stops there so LayerName names
                // that level.
                foreach (AllLevelResultInfo allLevel in paperLevelList)
                {
                    if (allLevel.questionResultNumInfoList != null && allLevel.questionResultNumInfoList.Count > 0)
                    {
                        selectQuestionList =
                            allLevel.questionResultNumInfoList.Where(o => o.questionId == questionId).ToList();
                        if (selectQuestionList != null && selectQuestionList.Any())
                        {
                            curAllLevelResultInfo = allLevel;
                            LayerName = allLevel.levelName;
                            break;
                        }
                    }
                }
                #region 只为统一格式问题，不然为啥要用Any

                // The first test must come first. When no level has questions, selectQuestionList
                // is still null, and short-circuiting stops Any from being called on it.
                if (curAllLevelResultInfo == null 
                    || selectQuestionList.Any() == false)
                {
                    idx.Add(1);
                    idx.Add(1);
                    return idx;
                }

                #endregion

                // The loop counts top-level slots in the level. Each question without a parent
                // counts once, and each parent counts once however many children it has, tracked
                // through pidList.
                pidList = new List<string>();
                questionIndex = 0;
                // Walk the level in order up to and including the target. Example for [q1, q2(P),
                // q3(P), q4]: q4 gives 1, 2, skip, 3, so it is third; q3 gives 1, 2, then P is
                // already counted, so it is second.
                foreach (var item in curAllLevelResultInfo.questionResultNumInfoList)
                {
                    if (item.questionId == questionId)
                    {
                        // The target counts as a new slot only if it has no parent or is the first
                        // child of its parent that has been met.
                        if (string.IsNullOrEmpty(item.parentQuestionId))
                        {
                            questionIndex++;
                        }
                        else if (!string.IsNullOrEmpty(item.parentQuestionId) &&
                                 pidList.IndexOf(item.parentQuestionId) <= -1)
                        {
                            pidList.Add(item.parentQuestionId);
                            questionIndex++;
                        }

                        // Stop at the target so later questions do not add to its position.
                        break;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(item.parentQuestionId))
                        {
                            questionIndex++;
                        }
                        else if (!string.IsNullOrEmpty(item.parentQuestionId) &&
                                 pidList.IndexOf(item.parentQuestionId) <= -1)
                        {
                            pidList.Add(item.parentQuestionId);
                            questionIndex++;
                        }
                    }
                }
                // The first number is always the slot counted above; with no match in the level it
                // would be 0, but that case already returned.
                idx.Add(questionIndex);
                // Only a question with a parent gets a second number. A top-level question returns
                // a single-element list.
                if (!string.IsNullOrEmpty(selectQuestionList[0].parentQuestionId))
                {
                    var childQuestionList =
                            curAllLevelResultInfo.questionResultNumInfoList.Where(
                                o => o.parentQuestionId == selectQuestionList[0].parentQuestionId).ToList();
                    if (childQuestionList.Any())
                    {
                        // Position among siblings counts from 1: the same parent's children in
                        // level order, with the target's zero-based index plus one. For siblings
                        // [q2, q3], q3 gives 2.
                        idx.Add((childQuestionList.IndexOf(selectQuestionList[0]) + 1));
                    }
                }
            }
            else
            {
                // When paperLevelList is null, both positions fall back to 1.
                idx.Add(1);
                idx.Add(1);
            }

            return idx;
        }

        /// <summary>
        /// 获取某题在数组中的id
        /// </summary>
        public int GetSortedQuestionIndex(string questionId)
        {
            // -1 marks that no flattened list exists, as in a review of several papers with a
            // single layer.
            if (QuestionInfoList == null || QuestionInfoList.Count <= 0) { return -1; }
            List<QuestionAnswerInfo> selectQuestionList =
                        QuestionInfoList.Where(o => o.questionId == questionId).ToList();
            // An id missing from a non-empty list returns 0, the same as the first position, so
            // callers cannot tell the two apart by this value.
            if (selectQuestionList.Count <= 0) { return 0; }
            // Returns the first match; if duplicate ids were present, the later ones would never
            // be reported.
            return QuestionInfoList.IndexOf(selectQuestionList[0]);
        }

        /// <summary>
        /// 人数统计点击事件
        /// </summary>
        /// <param name="parameter">内部参数，通过命令传递</param>
        public virtual void AiRadCommandComplate(string parameter)
        {
            // The list is cleared before any checks, so an early return leaves the view with no
            // students instead of the previous filter's students.
            if (UserAnswerInfoList == null) { UserAnswerInfoList = new ObservableCollection<UserAnswerInfo>(); }
            UserAnswerInfoList.Clear();
            if (QuestionAnswerStatsResp == null 
                || CollectionUtils.IsEmpty(QuestionAnswerStatsResp.userAnswerInfoList)) 
            { return; }
            List<UserAnswerInfo> userAnswerList = new List<UserAnswerInfo>();
            // The blank-specific path applies only with a blank list and questionType "4".
            // Otherwise the whole-question helper filters students.
            if (BlankInfoList != null && BlankInfoList.Count > 0 && QestionResultNumInfo.questionType == "4")
            {
                // Only the first checked blank is used. If none is checked, nothing is added and
                // GroupInfoList stays as it was.
                var blankInfoList = BlankInfoList.Where(o => o.isChecked).ToList();
                if (blankInfoList.Any())
                {
                    AllQuestionResultNumInfo blankResultNumInfo = new AllQuestionResultNumInfo();
                    // The filter name maps to a status code passed to the helper: "1" by default,
                    // "2" for Right, "3" for UnApproved and "4" for UnSubmit.
                    string status = "1";
                    //选择题滤入类型
                    if (parameter == "Right")
                    {
                        GroupInfoList = RightGroupInfoList;
                        status = "2";
                    }
                    else if (parameter == "UnApproved")
                    {
                        GroupInfoList = UnMarkGroupInfoList;
                        status = "3";
                    }
                    else if (parameter == "UnSubmit")
                    {
                        GroupInfoList = NotAnswerGroupInfoList;
                        status = "4";
                    }
                    List<GroupInfoModel> tempGroupInfo;
                    // The helper fills userAnswerList through ref and returns the per-group split
                    // through tempGroupInfo, for the selected blank and status. blankResultNumInfo
                    // is filled too, but this handler discards it.
                    QuestionAnswerStatsHelp.GetUserGroupInfo(blankInfoList[0], status, QestionResultNumInfo.questionType, QuestionAnswerStatsResp, ref userAnswerList, ref blankResultNumInfo,out tempGroupInfo, QuestionAnswerStatsResp.groupInfoList);
                    // The prepared list assigned above is replaced here, so for blanks the shown
                    // groups always come from the helper's per-blank result.
                    GroupInfoList = tempGroupInfo.ToObservableCollection();
                }
            }
            else
            {
                // For non-blank questions the helper picks the students for the filter name
                // directly from the response; the group list is then chosen from the prepared
                // lists.
                QuestionAnswerStatsHelp.GetUserAnswerInfoList(parameter, QuestionAnswerStatsResp, QestionResultNumInfo.questionType, ref userAnswerList);

                //不正确类型滤入类型
                if (parameter == "Right")
                {
                    GroupInfoList = RightGroupInfoList;
                }
                else if (parameter == "UnApproved")
                {
                    GroupInfoList = UnMarkGroupInfoList;
                }
                else if (parameter == "UnSubmit")
                {
                    GroupInfoList = NotAnswerGroupInfoList;
                }
                else if (parameter == "WrongAll")
                {
                    // The template status comes from the first child's type when there are
                    // children, matching how the error groups were built.
                    var typelevel = CollectionUtils.IsNotEmpty(QuestionDetail.childquestionlist) ? QuestionDetail.childquestionlist[0].typelevel : QuestionDetail.typelevel;
                    //客观非选择题界面显示
                    GroupInfoList = QuestionAnswerStatsHelp.GetStudentAnswerTemplateStatus(typelevel) == 2 ? ErrorGroupInfoList : null;
                }
            }
            // AddRange on the ObservableCollection comes from a helper extension; the guard skips
            // it when the filter matched nobody.
            if (userAnswerList.Count > 0)
            {
                UserAnswerInfoList.AddRange(userAnswerList);
            }
        }

        /// <summary>
        /// 创建话题
        /// </summary>
        public void CreateTopic()
        {
            // The request opens the question-to-topic editor, in the prepare center by default.
            ResourceMetaType type = new ResourceMetaType
            {
                TypeHot = HotType.QuestionConvertTopic,
                ShowType = ResourceShowType.Edit,
                UageEnvironment = ResourceEnvironment.PrepareCenter
            };
            // The main window is the dialog owner unless OwnWindowService supplies the window that
            // owns this control.
            Window view = Application.Current.MainWindow;
            if (OwnWindowService != null)
            {
                view = OwnWindowService.GetOwnWindow();
            }
            // StaticParam must have been set by InitResourceInfo; CreateTopic reads its ClassId
            // and PublishId with no null check.
            CreateTopicParam createTopicParam = new CreateTopicParam
             {
                 QuestionDetail = QuestionDetail,
                 ClassId = StaticParam.ClassId,
                 PublishId = StaticParam.PublishId
             };
            // Inside the teach center the editor is loaded by that center's service, with the
            // environment switched to match. Everywhere else it is opened as a modal dialog over
            // the owner window.
            if (ResourceDetail != null && ResourceDetail.UsageEnvironment == ResourceEnvironment.TeachCenter)
            {
                type.UageEnvironment = ResourceEnvironment.TeachCenter;
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>()
                        .LoadMedia(type, createTopicParam);
            }
            else
                PlayerFactory.GetResourceLoader(type, createTopicParam)
                             .ShowAsDialog(view);
        }

        /// <summary>
        /// 改变空列表的状态
        /// </summary>
        public void ChangeBlankClick(BlankInfo blankInfo, string parameter)
        {
            // The same clear-first pattern as AiRadCommandComplate: a null blank or missing
            // answers leaves an empty student list.
            if (UserAnswerInfoList == null) { UserAnswerInfoList = new ObservableCollection<UserAnswerInfo>(); }
            UserAnswerInfoList.Clear();
            if (blankInfo == null  
                || QuestionAnswerStatsResp == null 
                || CollectionUtils.IsEmpty(QuestionAnswerStatsResp.userAnswerInfoList)) { return; }
            List<UserAnswerInfo> userAnswerList = new List<UserAnswerInfo>();
            AllQuestionResultNumInfo blankResultNumInfo= new AllQuestionResultNumInfo();
            List<GroupInfoModel> tempGroupInfo;
            // Here the parameter is passed straight through as the helper's status, unlike the
            // filter names mapped to codes in AiRadCommandComplate.
            QuestionAnswerStatsHelp.GetUserGroupInfo(blankInfo, parameter, QestionResultNumInfo.questionType,
                QuestionAnswerStatsResp, ref userAnswerList, ref blankResultNumInfo, out tempGroupInfo, QuestionAnswerStatsResp.groupInfoList);
            // The counts for the selected blank replace the question-level right, wrong and
            // unapproved counts. undoNum keeps its whole-question value.
            QestionResultNumInfo.correctNum = blankResultNumInfo.correctNum;
            QestionResultNumInfo.incorrectNum = blankResultNumInfo.incorrectNum;
            QestionResultNumInfo.unApproved = blankResultNumInfo.unApproved;
            // GroupInfoList then takes the helper's per-blank groups, whether or not any students
            // matched.
            if (userAnswerList.Count > 0)
            {
                UserAnswerInfoList.AddRange(userAnswerList);
            }
            //doing：分组统计信息
            GroupInfoList = tempGroupInfo.ToObservableCollection();
        }

        /// <summary>
        /// 初始化分组统计信息
        /// </summary>
        protected void InitGroupInfo()
        {
            // Each call rebuilds one prepared list from the same response. The wrong-answer list
            // must run before QuestionAnswerStatsRespConvert copies errorAnswerList, because it
            // reorders that list.
            InitRightGroupInfoList(QuestionAnswerStatsResp);
            InitNotAnswerGroupInfoList(QuestionAnswerStatsResp);
            InitUnMarkGroupInfoList(QuestionAnswerStatsResp);
            InitErrorGroupInfoList(QuestionAnswerStatsResp);
            InitWrongAnswerGroupInfoList(QuestionAnswerStatsResp);
        }

        /// <summary>
        /// 初始化分组统计正确答案list
        /// </summary>
        /// <param name="rsp"></param>
        private void InitRightGroupInfoList(GetQuestionAnswerStatsResp rsp)
        {
            // An empty list is still assigned when the response or its groups are missing, so the
            // view never keeps the previous question's groups.
            var groupInfoList = new List<GroupInfoModel>();
            //doing:理论上调用该方法之前就应该有了QuestionAnswerStatsResp和QuestionAnswerStatsResp.groupInfoList等数据，保险起见判空
            if (rsp != null && rsp.groupInfoList!=null)
            {
                // The template status is derived from the first child's type for composite
                // questions, so every student row uses the layout of the question whose statistics
                // are shown.
                var typeLevel = CollectionUtils.IsNotEmpty(rsp.question.childQuestionList) ? rsp.question.childQuestionList[0].typeLevel : rsp.question.typeLevel;
                foreach (var groupInfo in rsp.groupInfoList)
                {
                    var model = new GroupInfoModel
                        {
                            GroupId = groupInfo.groupId,
                            GroupNo = groupInfo.groupNo,
                            GroupName = groupInfo.groupName,
                            StudentList = new List<UserAnswerInfo>()
                        };
                    // Every student of the group is matched against every answer row, so the cost
                    // is group size times answer count. A student listed in two groups appears in
                    // both.
                    foreach (var student in groupInfo.studentList)
                    {
                        foreach (var user in rsp.userAnswerInfoList)
                        {
                            if (user.userId == student.userId && user.result ==
                                EnumUtils.EnumToString(ResultEnum.Right))
                            {
                                user.StduentAnswerTemplateStatus = QuestionAnswerStatsHelp.GetStudentAnswerTemplateStatus(typeLevel);
                                model.StudentList.Add(user);
                            }
                        }
                    }
                    // Groups without a matching student are dropped, so the view lists only groups
                    // that have someone in this state.
                    if (model.StudentList.Count != 0)
                    {
                        groupInfoList.Add(model);
                    }
                }

                // A single remaining group with no name is the whole class without grouping, and
                // gets the whole-class label.
                if (groupInfoList.Count == 1 && string.IsNullOrEmpty(groupInfoList[0].GroupName))
                {
                    groupInfoList[0].GroupName = "全班";
                }
            }
            RightGroupInfoList = groupInfoList.ToObservableCollection();
        }

        /// <summary>
        /// 初始化未提交分组信息
        /// </summary>
        /// <param name="rsp"></param>
        private void InitNotAnswerGroupInfoList(GetQuestionAnswerStatsResp rsp)
        {
            // Unlike the right-answer list, an empty groupInfoList also counts as missing here;
            // the result is the same empty list.
            var groupInfoList = new List<GroupInfoModel>();
            if (rsp != null && CollectionUtils.IsNotEmpty(rsp.groupInfoList))
            {
                var typeLevel = CollectionUtils.IsNotEmpty(rsp.question.childQuestionList) ? rsp.question.childQuestionList[0].typeLevel : rsp.question.typeLevel;
                foreach (var groupInfo in rsp.groupInfoList)
                {
                    var model = new GroupInfoModel
                        {
                            GroupId = groupInfo.groupId,
                            GroupNo = groupInfo.groupNo,
                            GroupName = groupInfo.groupName,
                            StudentList = new List<UserAnswerInfo>()
                        };
                    foreach (var student in groupInfo.studentList)
                    {
                        foreach (var user in rsp.userAnswerInfoList)
                        {
                            // Despite the property name, this list keeps students whose hasSubmit
                            // equals BooleanEnum.True.
                            if (user.userId == student.userId && user.hasSubmit ==
                                EnumUtils.EnumToString(BooleanEnum.True))
                            {
                                user.StduentAnswerTemplateStatus = QuestionAnswerStatsHelp.GetStudentAnswerTemplateStatus(typeLevel);
                                model.StudentList.Add(user);
                            }
                        }
                    }
                    if (model.StudentList.Count != 0)
                    {
                        groupInfoList.Add(model);
                    }
                }

                // The same single unnamed group rule as the right-answer list, applied inside the
                // data check.
                if (groupInfoList.Count == 1 && string.IsNullOrEmpty(groupInfoList[0].GroupName))
                {
                    groupInfoList[0].GroupName = "全班";
                }
            }
            NotAnswerGroupInfoList = groupInfoList.ToObservableCollection();
        }

        /// <summary>
        /// 初始化未点评分组信息
        /// </summary>
        /// <param name="rsp"></param>
        private void InitUnMarkGroupInfoList(GetQuestionAnswerStatsResp rsp)
        {
            // No question type is read here because these students get no template status.
            var groupInfoList = new List<GroupInfoModel>();
            if (rsp != null && rsp.groupInfoList != null)
            {
                foreach (var groupInfo in rsp.groupInfoList)
                {
                    var model = new GroupInfoModel
                        {
                            GroupId = groupInfo.groupId,
                            GroupNo = groupInfo.groupNo,
                            GroupName = groupInfo.groupName,
                            StudentList = new List<UserAnswerInfo>()
                        };
                    foreach (var student in groupInfo.studentList)
                    {
                        foreach (var user in rsp.userAnswerInfoList)
                        {
                            // Unmarked means hasSubmit equals BooleanEnum.False and there is no
                            // result yet. No template status is set for these students.
                            if (user.userId == student.userId && user.hasSubmit ==
                                EnumUtils.EnumToString(BooleanEnum.False) && string.IsNullOrEmpty(user.result))
                            {
                                model.StudentList.Add(user);
                            }
                        }
                    }
                    if (model.StudentList.Count != 0)
                    {
                        groupInfoList.Add(model);
                    }
                }
            }

            // This runs outside the data check, which is harmless because an empty list fails the
            // count test.
            if (groupInfoList.Count == 1 && string.IsNullOrEmpty(groupInfoList[0].GroupName))
            {
                groupInfoList[0].GroupName = "全班";
            }
            UnMarkGroupInfoList = groupInfoList.ToObservableCollection();
        }

        /// <summary>
        /// 初始化错误分组信息
        /// </summary>
        /// <param name="rsp"></param>
        private void InitErrorGroupInfoList(GetQuestionAnswerStatsResp rsp)
        {
            // Collects wrong students per class group regardless of which wrong answer they gave.
            // The per-answer split is InitWrongAnswerGroupInfoList.
            var groupInfoList = new List<GroupInfoModel>();
            if (rsp != null && CollectionUtils.IsNotEmpty(rsp.groupInfoList))
            {
                var typeLevel = CollectionUtils.IsNotEmpty(rsp.question.childQuestionList) ? rsp.question.childQuestionList[0].typeLevel : rsp.question.typeLevel;
                foreach (var groupInfo in rsp.groupInfoList)
                {
                    var model = new GroupInfoModel
                        {
                            GroupId = groupInfo.groupId,
                            GroupNo = groupInfo.groupNo,
                            GroupName = groupInfo.groupName,
                            StudentList = new List<UserAnswerInfo>()
                        };
                    // A user object matching several lists gets the same template status from
                    // each, since the status depends only on the question type.
                    foreach (var student in groupInfo.studentList)
                    {
                        foreach (var user in rsp.userAnswerInfoList)
                        {
                            if (user.userId == student.userId)
                            {
                                // The same test as IsWrongAnswer.
                                if (user.result == EnumUtils.EnumToString(ResultEnum.Wrong))
                                {
                                    user.StduentAnswerTemplateStatus = QuestionAnswerStatsHelp.GetStudentAnswerTemplateStatus(typeLevel);
                                    model.StudentList.Add(user);
                                }
                            }
                        }
                    }
                    if (model.StudentList.Count != 0)
                    {
                        groupInfoList.Add(model);
                    }
                }

                if (groupInfoList.Count == 1 && string.IsNullOrEmpty(groupInfoList[0].GroupName))
                {
                    groupInfoList[0].GroupName = "全班";
                }
            }
            ErrorGroupInfoList = groupInfoList.ToObservableCollection();
        }

        /// <summary>
        /// 判断是否为错误答案
        /// </summary>
        private bool IsWrongAnswer(UserAnswerInfo userAnswerInfo)
        {
            // Compares the result string with ResultEnum.Wrong as converted by EnumUtils, so an
            // empty or null result is never wrong.
            return userAnswerInfo.result == EnumUtils.EnumToString(ResultEnum.Wrong);
        }

        /// <summary>
        /// 获取序号 0:A-Z,1:1-Z,2:I-Z
        /// </summary>
        private static string GetAutoNum(int index, int itemType = 0)
        {
            // The itemType picks the first symbol of the sequence; unknown values fall back to
            // letters.
            char sign = 'A';
            switch (itemType)
            {
                case 0:
                    sign = 'A';
                    break;
                case 1:
                    sign = '1';
                    break;
                case 2:
                    sign = 'I';
                    break;
                default:
                    sign = 'A';
                    break;
            }

            string name = "";
            // Index 0 and 1 both return the first symbol alone.
            if (index <= 1)
            {
                return new string(sign, 1);
            }

            // A bijective base-26 conversion that starts at sign. With letters, 28 gives (27 % 26)
            // = B, then index 1 gives A; this builds "BA", which is reversed below.
            while (index > 0)
            {
                // The offset is added to the character code of sign, so every step moves 0 to 25
                // places past the first symbol.
                char c = (char)((index - 1) % 26 + sign);
                name += c;
                index = (index - 1) / 26;
            }
            // Digits come out least significant first, so the string is reversed; "BA" becomes
            // "AB" for 28, and 27 becomes "AA".
            name = new string(name.Reverse().ToArray());
            return name;
        }
        /// <summary>
        /// 获取错误答案的统计信息
        /// </summary>
        /// <param name="errorAnswer">错误答案</param>
        /// <param name="typeLevel">题目类型</param>
        /// <param name="isOther">是否为其他答案</param>
        /// <param name="itemType">序号类型</param>
        /// <returns>分组名称</returns>
        private static string GetWrongGroupName(ErrorAnswer errorAnswer, string typeLevel, bool isOther = false, int itemType = 0)
        {
            // The default label is the answer prefix; the branches below either add to it or
            // replace it.
            string name = "答案";
            // An empty answer gets the prefix plus a space and is not treated as "other".
            if (string.IsNullOrEmpty(errorAnswer.content))
            {
                name = name + " ";
            }
            else if (isOther)
            {
                name = "其他";
            }
            else if (!Equals(typeLevel, EnumUtils.EnumToString(QuestionTypeLevelEnum.JudgeQuestion)))
            {
                // For choice questions the content holds zero-based option indexes separated by
                // commas. Judge answers keep the bare prefix, and their content is shown through
                // ErrorAnswer instead.
                var values = errorAnswer.content.Split(',');
                foreach (string value in values)
                {
                    int optionIndex = 0;
                    // Parts that are not integers are skipped, so "0,x,2" gives the same label as
                    // "0,2".
                    if (int.TryParse(value, out optionIndex))
                    {
                        // Indexes count from zero, hence the +1. With letters, "0,2" appends A and
                        // C, giving the prefix followed by AC.
                        string number = GetAutoNum(optionIndex + 1, itemType);
                        name = name + number;
                    }
                }
            }

            return name;
        }

        /// <summary>
        /// 拼接比例的字符拆分
        /// </summary>
        /// <param name="errorAnswer">错误答案</param>
        /// <param name="iTotal">提交答案数量</param>
        /// <returns>拼接的占比数字符串</returns>
        private static string GetErrorRatio(ErrorAnswer errorAnswer, int iTotal)
        {
            // The count is inserted as the raw selectorCount string, even if it does not parse
            // below.
            string preString = "(" + errorAnswer.selectorCount + "人, 占比";
            string postString = "0%";
            // With no answers at all the ratio stays at 0%, which also prevents a division by
            // zero.
            if (iTotal != 0)
            {
                int num;
                // An unparsable count becomes 0 and falls to the 0.1 floor below.
                int.TryParse(errorAnswer.selectorCount, out num);
                double ratio = ((double)num) * 100 / iTotal;
                // Ratios are rounded to one decimal place and never shown below 0.1. For 3 of 40
                // this gives 7.5%; for 0 of 40 it gives 0.1%.
                ratio = ratio < 0.1
                    ? 0.1
                    : System.Math.Round(ratio, 1);
                postString = ratio + "%";
            }

            return preString + postString + ")";
        }
        /// <summary>
        /// 初始化错误类型分组信息
        /// </summary>
        /// <param name="rsp">检索回来的题目答案状态</param>
        private void InitWrongAnswerGroupInfoList(GetQuestionAnswerStatsResp rsp)
        {
            var groupInfoList = new List<GroupInfoModel>();
            // With no wrong answers or no question, an empty list is still assigned so stale
            // groups do not remain.
            if (rsp == null || CollectionUtils.IsEmpty(rsp.errorAnswerList) || rsp.question == null)
            {
                WrongAnswerGroupInfoList = groupInfoList.ToObservableCollection();
                return;
            }
            // Composite questions use the first child's type, the same rule the other group
            // builders use.
            var typeLevel = CollectionUtils.IsEmpty(rsp.question.childQuestionList) ? rsp.question.typeLevel : rsp.question.childQuestionList[0].typeLevel;
            // The denominator for every ratio is every student in any state: wrong, right,
            // unapproved and unsubmitted.
            int iTotal = rsp.errorNum + rsp.rightNum + rsp.unApproved + rsp.unsubmitNum;

            //其他的作为最后一项
            var otherError = rsp.errorAnswerList.FirstOrDefault(o => o.isMultiple == EnumUtils.EnumToString(BooleanEnum.False));
            // Only the first entry whose isMultiple is False is moved to the end. This changes the
            // response's own list, so later readers such as QuestionAnswerStatsRespConvert see the
            // new order.
            if (otherError != null)
            {
                rsp.errorAnswerList.Remove(otherError);
                rsp.errorAnswerList.Add(otherError);
            }
            // The count is taken after the move; the loop changes no list, so it stays valid.
            int count = rsp.errorAnswerList.Count;
            for (int i = 0; i < count; ++i)
            {
                List<UserAnswerInfo> students = new List<UserAnswerInfo>();
                var item = rsp.errorAnswerList[i];
                foreach (var user in rsp.userAnswerInfoList)
                {
                    // Only users whose hasSubmit equals BooleanEnum.False are grouped here. Everyone
                    // else is skipped before the wrong-answer test.
                    if (user.hasSubmit != EnumUtils.EnumToString(BooleanEnum.False))
                    {
                        continue;
                    }
                    //判断 错误设置为假答案
                    bool isWrong = IsWrongAnswer(user);
                    if (isWrong)
                    {
                        // Students are matched to an error entry by exact string equality of their
                        // answer and its content, so differently formatted answers fall into no
                        // group.
                        if (Equals(item.content, user.answer))
                        {
                            user.StduentAnswerTemplateStatus = QuestionAnswerStatsHelp.GetStudentAnswerTemplateStatus(typeLevel);
                            students.Add(user);
                        }
                    }
                }
                // Wrong answers that no qualifying student gave produce no group.
                if (CollectionUtils.IsNotEmpty(students))
                {
                    bool isOther = Equals(item.isMultiple, EnumUtils.EnumToString(BooleanEnum.False));
                    // The row label of the question, parsed by ToInt and reduced by one, selects
                    // the numbering style for GetAutoNum, so a label of 1 gives letters.
                    groupInfoList.Add(new GroupInfoModel
                    {
                        GroupName = GetWrongGroupName(item, typeLevel, isOther, rsp.question.rowlable.ToInt() - 1),
                        ErrorRatio = GetErrorRatio(item, iTotal),
                        IsJudge = Equals(typeLevel, EnumUtils.EnumToString(QuestionTypeLevelEnum.JudgeQuestion)),
                        ErrorAnswer = Equals(typeLevel, EnumUtils.EnumToString(QuestionTypeLevelEnum.JudgeQuestion)) ? item.content : null,
                        StudentList = students
                    });
                }
            }

            WrongAnswerGroupInfoList = groupInfoList.ToObservableCollection();
        }
        #endregion
    }
}
