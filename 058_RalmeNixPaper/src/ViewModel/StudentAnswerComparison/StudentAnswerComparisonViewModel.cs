/*
 * Drives a side-by-side view of two students' answers to one question of a published paper, moving
 * through a sorted list of questions. The host calls SetResourceInfo first. That call stores the
 * publish, class, question and student ids in ComparedQuestionResultReq, copies the sorted
 * question list and renders the response that came with the resource. The commands for previous,
 * next, random, manual selection, student change and the name and stem toggles then build a new
 * request from that stored state. They fetch it through the JSON data service and refill
 * QuestionDetail and the left and right results. Other views learn of refreshes, closing and
 * student changes through messenger notifications, and a manually picked question comes back
 * through a message registered in the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AddinService.Attributes.Resource;
using AddinService.Enum.Question;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.EventHandler.Resource;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.ResourcePlayer.Base;
using AddinService.Interface.ResourcePlayer.Service;
using AddinService.Message;
using AddinService.Model.Ratio;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Paper.GetComparedQuestionResult;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Paper.Function;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;

namespace RalmeNix.Paper.ViewModel.StudentAnswerComparison
{
    /// <summary>
    /// The same view model is registered for six combinations of hot type, usage environment and
    /// show type, so each of those entry points opens this comparison view.
    /// </summary>
    [ResourceContract(TypeHot = HotType.更多自定义资源拖出, UsageEnvironment = ResourceEnvironment.SmallProp, ShowType = ResourceShowType.FreePanel)]
    [ResourceContract(TypeHot = HotType.StudentRatio, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.COMPONENT)]
    [ResourceContract(TypeHot = HotType.ResultResourceAnalysis, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Full)]
    [ResourceContract(TypeHot = HotType.WORKRATIO, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Other)]
    [ResourceContract(TypeHot = HotType.StuResultRatioTask, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.TeacherWindowMode)]
    [ResourceContract(TypeHot = HotType.PaperComparison, UsageEnvironment = ResourceEnvironment.Teacher, ShowType = ResourceShowType.Integrate)]
    public class StudentAnswerComparisonViewModel : ViewModelBase, IResourceViewModel, IResourceClose
    {
        /// <summary>
        /// Host resource handle stored by SetResourceInfo; ChangeStudent and CloseCommand_Execute
        /// call Close on it to dismiss this view.
        /// </summary>
        private ResourceInfo _resourceInfo;
        private Visibility _studentNameInitVisibility = Visibility.Collapsed;  //学生姓名是否可见，初始值
        private GetQuestionDetailResp.Question _questionDetail;  //当前题目内容
        /// <summary>
        /// Course record taken from the launch parameters, or an empty record when none is passed;
        /// its contentId becomes the Id of the manual question-selection panel opened by
        /// ChangeQuestion.
        /// </summary>
        public OutdatedCourseRecord OutdatedCourseRecordReq { set; get; }

        public GetQuestionDetailResp.Question QuestionDetail
        {
            get { return _questionDetail; }
            // Setting a non-null question rebuilds Title from its sequence and stem before the
            // change notification; assigning null only raises the notification and keeps the old
            // title.
            set
            {
                _questionDetail = value;
                if (_questionDetail != null)
                {
                    RefreshTitle();
                }
                RaisePropertyChanged("QuestionDetail");
            }
        }


        private string _title;  //题目标题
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
        /// SetStudentAnswer replaces both side objects with new instances on every load rather than
        /// editing them, so bindings receive a fresh object each time.
        /// </summary>
        public GetComparedQuestionResultResp.ComparedUserResult ComparedUserResultLeft
        {
            get { return _comparedUserResultLeft; }
            set
            {
                _comparedUserResultLeft = value;
                RaisePropertyChanged("ComparedUserResultLeft");
            }
        }

        public GetComparedQuestionResultResp.ComparedUserResult ComparedUserResultRight
        {
            get { return _comparedUserResultRight; }
            set
            {
                _comparedUserResultRight = value;
                RaisePropertyChanged("ComparedUserResultRight");
            }
        }
        /// <summary>
        /// Current navigation state. The class and publish ids stay fixed after SetResourceInfo.
        /// The question id, parent question id and remembered pair of user ids are rewritten by
        /// GetQuestionAnswerDetail, so the next previous, next or random step starts from the
        /// question now shown.
        /// </summary>
        public GetComparedQuestionResultReq ComparedQuestionResultReq = new GetComparedQuestionResultReq();
        private GetComparedQuestionResultResp.ComparedUserResult _comparedUserResultLeft; //左边带对比学生结果
        private GetComparedQuestionResultResp.ComparedUserResult _comparedUserResultRight; //右边带对比学生结果

        /// <summary>
        /// Order of the questions in the paper; GetSortedQuestion expects sequenceNo to be a
        /// zero-based position written as a string, for example "0" for the first entry and Count-1
        /// for the last.
        /// </summary>
        private List<GetComparedQuestionResultResp.sortedQuestion> _sortedQuestionList; //题目排序集合
        public List<GetComparedQuestionResultResp.sortedQuestion> SortedQuestionList
        {
            get { return _sortedQuestionList; }
            set
            {
                // Only a different list reference raises the notification; changing items inside
                // the same list does not.
                if (_sortedQuestionList != value)
                {
                    _sortedQuestionList = value;
                    RaisePropertyChanged("SortedQuestionList");
                }
            }
        }
        private bool _isChecked;
        /// <summary>
        /// Tracks whether the question stem is expanded; SetTitleCtrlVisibility flips it and picks
        /// the matching button label.
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    RaisePropertyChanged("IsChecked");
                }
            }
        }
        /// <summary>
        /// Label of the name button; SetNameVisibility switches it between the show and conceal
        /// texts.
        /// </summary>
        private string _btnVisibilityNameContent = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_ConcealName;
        public string BtnVisibilityNameContent
        {
            get { return _btnVisibilityNameContent; }
            set
            {
                if (_btnVisibilityNameContent != value)
                {
                    _btnVisibilityNameContent = value;
                    RaisePropertyChanged("BtnVisibilityNameContent");
                }
            }
        }
        private string _btnVisibilityTitleCtrlContent = Paper.Language.LanguageFactory.LanguageKeys.Paper_ExpandQuestion;
        public string BtnVisibilityTitleCtrlContent
        {
            get { return _btnVisibilityTitleCtrlContent; }
            set
            {
                if (_btnVisibilityTitleCtrlContent != value)
                {
                    _btnVisibilityTitleCtrlContent = value;
                    RaisePropertyChanged("BtnVisibilityTitleCtrlContent");
                }
            }
        }
        /// <summary>        /// 播放器界面字体控制服务        /// </summary>
        private IFontSizeChangeService _fontSizeChangeService;
        /// <summary>        /// 播放器界面字体控制服务        /// </summary>
        public IFontSizeChangeService FontSizeChangeService
        {
            get { return _fontSizeChangeService; }
            set
            {
                _fontSizeChangeService = value;
                RaisePropertyChanged("FontSizeChangeService");
            }
        }
        /// <summary>
        /// 随机列出题目的学生作答
        /// </summary>
        public ICommand RandomStudentAnswerCommand { get; set; }

        private ICommand _fontSizeChangeCommand;
        public ICommand FontSizeChangeCommand
        {
            get
            {
                // Created on first access and reused afterwards.
                return _fontSizeChangeCommand ?? (_fontSizeChangeCommand = new RelayCommand(FontSizeChangeCommand_Execute));
            }
        }
        private void FontSizeChangeCommand_Execute()
        {
            // FontSizeChangeService is assigned in SetResourceInfo, so this command relies on that
            // call having run.
            FontSizeChangeService.Excute();
        }
        /// <summary>
        /// 列出上一题的学生作答
        /// </summary>
        public ICommand UpQuestionCommand { get; set; }

        /// <summary>
        /// 列出下一题的学生作答
        /// </summary>
        public ICommand DownQuestionCommand { get; set; }

        /// <summary>
        /// 学生姓名的显示
        /// </summary>
        public ICommand StudentNameVisibilityCommand { get; set; }

        /// <summary>
        /// 更换学生的作答
        /// </summary>
        public ICommand ChangeStudentCommand { get; set; }

        /// <summary>
        /// 手选题目
        /// </summary>
        public ICommand ChangeQuestionCommand { get; set; }


        /// <summary>
        /// 题干显示/隐藏
        /// </summary>
        public ICommand VisibilityTitleCtrlCommand { get; set; }

        /// <summary>
        /// 关闭事件
        /// </summary>
        public ICommand CloseCommand { get; set; }

        /// <summary>
        /// Wires each command to its handler; the registration with this as recipient lets the
        /// manual selection panel hand the picked question back to FreeChangeQuestionComplete.
        /// </summary>
        public StudentAnswerComparisonViewModel()
        {
            RandomStudentAnswerCommand = new RelayCommand(SetRandomStudentAnswer);
            UpQuestionCommand = new RelayCommand(SetUpQuestionAnswer);
            DownQuestionCommand = new RelayCommand(SetDownQuestionAnswer);
            StudentNameVisibilityCommand = new RelayCommand(SetStudentNameVisibility);
            ChangeStudentCommand = new RelayCommand<GetComparedQuestionResultResp.ComparedUserResult>(compareUserResult =>
            {
                ChangeStudent(compareUserResult);
            });
            ChangeQuestionCommand = new RelayCommand(ChangeQuestion);
            VisibilityTitleCtrlCommand = new RelayCommand(SetTitleCtrlVisibility);
            CloseCommand = new RelayCommand(CloseCommand_Execute);
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<GetQuestionDetailResp.Question>(PaperMsg.MSG_FREECHECKEDQUESTION, FreeChangeQuestionComplete, this);
        }
        /// <summary>
        /// Keeps the current question and asks the server for a random pair of students; if the
        /// stored question ids match no entry in SortedQuestionList, nothing is requested.
        /// </summary>
        private void SetRandomStudentAnswer()
        {
            // 手动选题//随机出题
            if (ComparedQuestionResultReq != null)
            {
                GetComparedQuestionResultResp.sortedQuestion selectQuestion = GetSortedQuestion(ComparedQuestionResultReq.questionId, ComparedQuestionResultReq.parentQuestionId);
                if (selectQuestion == null) { return; }
                GetQuestionAnswerDetail(selectQuestion, true);
            }
        }

        /// <summary>
        /// Returns the first entry with the given question id, also requiring a matching parent id
        /// when one is passed; an empty parent id matches on question id only, and a null list or
        /// no match yields null.
        /// </summary>
        public GetComparedQuestionResultResp.sortedQuestion GetSortedQuestion(string questionId, string parentId)
        {
            GetComparedQuestionResultResp.sortedQuestion ret;
            if (SortedQuestionList == null) { return null; }
            if (string.IsNullOrEmpty(parentId))
            {
                List<GetComparedQuestionResultResp.sortedQuestion> list = SortedQuestionList.Where(o => o.questionId == questionId).ToList();
                if (list.Count <= 0) { return null; }
                ret = list[0];
            }
            else
            {
                List<GetComparedQuestionResultResp.sortedQuestion> list = SortedQuestionList.Where(o => o.questionId == questionId && o.parentQuestionId == parentId).ToList();
                if (list.Count <= 0) { return null; }
                ret = list[0];
            }
            return ret;
        }

        public void SetStudentNameVisibility()
        {
            SetNameVisibility();
        }
        /// <summary>
        /// Toggles name visibility on both sides. WPF Visibility.Visible has the value 0, so the
        /// byte test asks whether the name is shown now. A shown name becomes Collapsed and the
        /// button offers the show text. Any other state becomes Visible and the button offers the
        /// conceal text. When both sides exist, the right side sets the label last.
        /// </summary>
        public void SetNameVisibility()
        {
            if (ComparedUserResultLeft != null)
            {
                BtnVisibilityNameContent = (byte)ComparedUserResultLeft.StudentNameVisibility == 0 ? GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_ShowName : GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_ConcealName;
                ComparedUserResultLeft.StudentNameVisibility = (byte)ComparedUserResultLeft.StudentNameVisibility == 0 ? Visibility.Collapsed : Visibility.Visible;
            }
            if (ComparedUserResultRight != null)
            {
                BtnVisibilityNameContent = (byte)ComparedUserResultRight.StudentNameVisibility == 0 ? GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_ShowName : GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_ConcealName;
                ComparedUserResultRight.StudentNameVisibility = (byte)ComparedUserResultRight.StudentNameVisibility == 0 ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        private void SetUpQuestionAnswer()
        {
            // 列出上一题的学生作答
            if (SortedQuestionList == null || SortedQuestionList.Count <= 0) { return; }
            // An id not found in the list also gives index 0, so it is handled like the first
            // question and only the prompt is shown.
            int index = GetSortedQuestionIndex(ComparedQuestionResultReq.questionId);
            if (index == 0) { BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_FirstQuestion, MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt); return; }
            // The neighbour is found by sequenceNo, not by list index; a null result, such as a
            // gap in the numbering, ends the step without a message.
            GetComparedQuestionResultResp.sortedQuestion selectQuestion = GetSortedQuestion(ComparedQuestionResultReq.questionId, TypeEnum.Up);
            if (selectQuestion == null) { return; }
            // isRandom false keeps the remembered pair of students on the previous question.
            GetQuestionAnswerDetail(selectQuestion, false);
        }

        private void SetDownQuestionAnswer()
        {
            // 列出下一题的学生作答
            if (SortedQuestionList == null || SortedQuestionList.Count <= 0) { return; }
            int index = GetSortedQuestionIndex(ComparedQuestionResultReq.questionId);
            // Index Count-1 is the last question, and the prompt is shown instead of a request.
            if (index == SortedQuestionList.Count - 1) { BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_LastQuestion, MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt); return; }
            GetComparedQuestionResultResp.sortedQuestion selectQuestion = GetSortedQuestion(ComparedQuestionResultReq.questionId, TypeEnum.Down);
            if (selectQuestion == null) { return; }
            // isRandom false keeps the remembered pair of students on the next question.
            GetQuestionAnswerDetail(selectQuestion, false);
        }

        /// <summary>
        /// Fetches the comparison for selectQuestion and updates the view. A random request changes
        /// only the students; a non-random one also rebuilds QuestionDetail and its numbering. The
        /// stored question ids move to the new question only after a successful call, so a failed
        /// call leaves navigation where it was.
        /// </summary>
        public void GetQuestionAnswerDetail(GetComparedQuestionResultResp.sortedQuestion selectQuestion, bool isRandom)
        {
            GetComparedQuestionResultReq req = new GetComparedQuestionResultReq
                                               {
                                                   classId = ComparedQuestionResultReq.classId,
                                                   publishId = ComparedQuestionResultReq.publishId,
                                                   parentQuestionId = selectQuestion.parentQuestionId,
                                                   questionId = selectQuestion.questionId
                                               };
            // randomSelect "1" lets the server pick the students. A non-random step with a
            // remembered user pair sends "0" plus those ids, so the same two students stay on
            // screen across questions. It falls back to "1" when no pair is known.
            if (isRandom)
            {
                req.randomSelect = "1";
            }
            else
            {
                if (ComparedQuestionResultReq.userIdList != null && ComparedQuestionResultReq.userIdList.Count > 0)
                {
                    req.userIdList = ComparedQuestionResultReq.userIdList;
                    req.randomSelect = "0";
                }
                else
                {
                    req.randomSelect = "1";
                }
            }

            GetComparedQuestionResultResp resp;
            bool sucess = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetComparedQuestionResultReq, GetComparedQuestionResultResp>()
                .GetJsonData(req, out resp, true);
            // On failure with a server result, result code 101021 gets a fixed language text while
            // any other code shows the server's own message, and nothing on screen changes.
            if (!sucess && resp.serverResult != null)
            {
                if (resp.serverResult.resultCode == 101021)
                {
                    BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_No1tSelectUnavailable"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                }
                else
                {
                    BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(resp.serverResult.resultMessage, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                }
                return;
            }
            if (sucess)
            {
                // Type levels must be copied onto every user answer before SetStudentAnswer reads
                // them to choose between connection and ordinary rendering.
                SetQuestionTypeLevel(resp);
                if (!isRandom)
                {
                    // Assigning null first raises a change notification for the cleared value
                    // before the new question is set.
                    QuestionDetail = null;
                    QuestionDetail = StudentAnswerComparedConvert.StudentQuestionConvertDetailQuestion(resp.question);
                    // Placeholder numbering, replaced just below from the question's position in
                    // SortedQuestionList.
                    QuestionDetail.questionsequence = "1";
                    // For a child question, sequence holds the top-level number and then the
                    // child's 1-based place among its siblings; for a standalone question only the
                    // first value is read.
                    List<int> sequence = GetSortQuestionSequence(selectQuestion.questionId);
                    if (QuestionDetail.childquestionlist == null || QuestionDetail.childquestionlist.Count <= 0)
                    {
                        QuestionDetail.questionsequence = sequence[0].ToString();
                    }
                    else
                    {
                        QuestionDetail.questionsequence = sequence[0].ToString();
                        QuestionDetail.childquestionlist[0].sequenceno = sequence[1].ToString();
                    }
                }
                // isRandom is passed on so SetStudentAnswer can remember the pair currently shown
                // and swap them when the server returns the same pair.
                SetStudentAnswer(resp, isRandom);
                // Stored after the answers are set so the next previous, next or random step is
                // measured from this question.
                ComparedQuestionResultReq.parentQuestionId = selectQuestion.parentQuestionId;
                ComparedQuestionResultReq.questionId = selectQuestion.questionId;

                if (!isRandom)
                {
                    IMessangerService iMsgr = CoreFactory.GetInstance().GetMessangerService();
                    // Queued on the dispatcher so the refresh runs after the current property
                    // updates have been processed.
                    DispatcherUtils.BeginInvoke(() => { iMsgr.GetMessanger().NotifyColleagues(PaperMsg.MSG_REFRESHQUESTIONDETAIL); });
                }

                // Connection questions, as marked in the case comments, need a separate redraw
                // notification; the combined kinds only get it when their first child has type
                // level "8".
                if (QuestionDetail != null)
                {
                    var iMsgr = CoreFactory.GetInstance().GetMessangerService();
                    switch (QuestionDetail.typelevel)
                    {
                        case "6": //小综合-连线
                        case "7": //大综合-连线
                            {
                                if (QuestionDetail.childquestionlist != null && QuestionDetail.childquestionlist.Count > 0 && QuestionDetail.childquestionlist[0].typelevel == "8")
                                {
                                    DispatcherUtils.BeginInvoke(() => iMsgr.GetMessanger().NotifyColleagues(PaperMsg.MSG_REFRESHQUESTIONCONNECTION));
                                }
                            }
                            break;
                        case "8": //连线
                            DispatcherUtils.BeginInvoke(() => iMsgr.GetMessanger().NotifyColleagues(PaperMsg.MSG_REFRESHQUESTIONCONNECTION));
                            break;
                    }
                }

                if (isRandom)
                {
                    // After a random pick, the two returned user ids become the remembered pair,
                    // so later previous and next steps keep showing those students; fewer than two
                    // results leave a shorter list.
                    ComparedQuestionResultReq.userIdList = new List<string>();
                    if (resp.comparedUserResultList != null && resp.comparedUserResultList.Count > 0) { ComparedQuestionResultReq.userIdList.Add(resp.comparedUserResultList[0].userId); }
                    if (resp.comparedUserResultList != null && resp.comparedUserResultList.Count > 1) { ComparedQuestionResultReq.userIdList.Add(resp.comparedUserResultList[1].userId); }
                }
            }
        }

        /// <summary>
        /// Passes the two current students to whatever handles MSG_CHANGESTUDENT, with the clicked
        /// student first. For example, clicking the right side gives [right, left]. A null
        /// argument, or one without a user id, sends an empty list. This view is closed before the
        /// notification goes out.
        /// </summary>
        public void ChangeStudent(GetComparedQuestionResultResp.ComparedUserResult compareUserResult)
        {
            StudentChangeParam param = new StudentChangeParam
                                       {
                                           PublishId = ComparedQuestionResultReq.publishId,
                                           ClassId = ComparedQuestionResultReq.classId,
                                           QuestionDetail = _questionDetail,
                                           CompareUserIdList = new List<string>()
                                       };
            if (compareUserResult != null && !string.IsNullOrEmpty(compareUserResult.userId))
            {
                // Reference comparison: only the exact left object counts as the left side, and
                // any other object is treated as the right one.
                if (compareUserResult == ComparedUserResultLeft)
                {
                    param.CompareUserIdList.Add(ComparedUserResultLeft.userId);
                    if (ComparedUserResultRight != null && !string.IsNullOrEmpty(ComparedUserResultRight.userId))
                    {
                        param.CompareUserIdList.Add(ComparedUserResultRight.userId);
                    }
                }
                else
                {
                    param.CompareUserIdList.Add(ComparedUserResultRight.userId);
                    if (ComparedUserResultLeft != null && !string.IsNullOrEmpty(ComparedUserResultLeft.userId))
                    {
                        param.CompareUserIdList.Add(ComparedUserResultLeft.userId);
                    }
                }
            }
            //名字显示设置
            if (ComparedUserResultLeft != null)
            {
                // Name visibility is taken from the left side only; with no left result,
                // IsNameVisable keeps its default.
                param.IsNameVisable = ComparedUserResultLeft.StudentNameVisibility == Visibility.Visible;
            }
            _resourceInfo.Close();

            CoreFactory.GetInstance()
                       .GetMessangerService()
                       .GetMessanger()
                       .NotifyColleagues(PaperMsg.MSG_CHANGESTUDENT, param);
        }
        /// <summary>
        /// Opens the manual question-selection panel as a tiled free panel seeded with the current
        /// QuestionDetail; the chosen question returns later through MSG_FREECHECKEDQUESTION.
        /// </summary>
        public void ChangeQuestion()
        {
            ResourceInfo info = new ResourceInfo
            {
                Title = Paper.Language.LanguageFactory.LanguageKeys.Paper_ManualSelect,
                AuthorId = "",
                EncryptInfo = new ResourceEncryptInfo { EncryptState = ResourceEncryptStatus.GetNotDecryption() },
                ResourceDetails = null,
                TypeInfo = new ResourceTypeInfo
                {
                    FileExtension = "",
                    TypeHot = HotType.题目拖出,
                },
                UriInfo = new ResourceUriInfo
                {
                    IsStream = false,
                    Uri = "",
                },
                Id = OutdatedCourseRecordReq.contentId,
                ShowType = ResourceShowType.FreePanel,
            };
            CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>().LoadMedia(
                info, ResourceShowType.FreePanel, QuestionDetail, ResourceJoint.TileWindow, ResourceLevel.Normal);
        }

        /// <summary>
        /// Maps the panel's chosen question to a SortedQuestionList entry. A standalone question
        /// matches on its own id with no parent. A question with children is matched through its
        /// first child's id, with the question's id as parent. No match leaves the view unchanged.
        /// </summary>
        public void FreeChangeQuestionComplete(GetQuestionDetailResp.Question question)
        {
            if (question == null || string.IsNullOrEmpty(question.questionid)) { return; }
            GetComparedQuestionResultResp.sortedQuestion selectQuestion;
            if (question.childquestionlist == null || question.childquestionlist.Count <= 0)
            {
                selectQuestion = GetSortedQuestion(question.questionid, "");
            }
            else
            {
                selectQuestion = GetSortedQuestion(question.childquestionlist[0].childid, question.questionid);
            }
            if (selectQuestion == null) { return; }
            GetQuestionAnswerDetail(selectQuestion, false);
        }

        /// <summary>
        /// Builds the title from the language prefix, sequenceRelated and a dot, followed by the
        /// HTML-stripped stem cut to 15 characters. For example, a 20-character plain stem becomes
        /// its first 15 characters plus "...", while a 12-character stem is appended whole.
        /// </summary>
        private void RefreshTitle()
        {
            string str = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_StudentsAnswerContrast + _questionDetail.sequenceRelated + ".";
            if (string.IsNullOrEmpty(_questionDetail.title))
            {
                Title = str;
            }
            else
            {
                string tit = StringUtils.LostHTML(_questionDetail.title);
                if (tit.Length > 15)
                {
                    Title = str + tit.Substring(0, 15) + "...";
                }
                else
                {
                    Title = str + tit;
                }
            }
        }


        /// <summary>
        /// Flips the stem state; checked shows the collapse label and unchecked the expand label.
        /// </summary>
        public void SetTitleCtrlVisibility()
        {
            IsChecked = !IsChecked;
            BtnVisibilityTitleCtrlContent = IsChecked ? Paper.Language.LanguageFactory.LanguageKeys.Paper_CollapseQuestion : Paper.Language.LanguageFactory.LanguageKeys.Paper_ExpandQuestion;
        }

        /// <summary>
        /// Closes the view when a resource handle exists. It then posts MSG_PAPERRATIOVIEWCLOSED
        /// with the publish and class ids on the dispatcher, so listeners learn which paper and
        /// class the closed view showed.
        /// </summary>
        private void CloseCommand_Execute()
        {
            if (_resourceInfo != null)
            {
                _resourceInfo.Close();
            }

            ChangeQuestionParam param = new ChangeQuestionParam
                                        {
                                            PublishId = ComparedQuestionResultReq.publishId,
                                            ClassId = ComparedQuestionResultReq.classId
                                        };

            DispatcherUtils.BeginInvoke(() => CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                PaperMsg.MSG_PAPERRATIOVIEWCLOSED, param));
        }

        /// <summary>
        /// 转换学生结果
        /// </summary>
        /// <param name="obj"></param>
        public void ComparedQuestionResultConvert(GetComparedQuestionResultResp obj)
        {
            // Renders the initial response passed in by SetResourceInfo; a response without a
            // question or without any user results is ignored and the view stays empty.
            if (obj.question == null || obj.comparedUserResultList == null || obj.comparedUserResultList.Count <= 0) { return; }
            SetQuestionTypeLevel(obj);
            QuestionDetail = StudentAnswerComparedConvert.StudentQuestionConvertDetailQuestion(obj.question);
            QuestionDetail.questionsequence = "1";
            // Unlike GetQuestionAnswerDetail, numbering here looks up the first child's id when
            // children exist, which yields the top-level number and the child number; a standalone
            // question looks up its own id.
            if (QuestionDetail.childquestionlist == null || QuestionDetail.childquestionlist.Count <= 0)
            {
                List<int> sequence = GetSortQuestionSequence(obj.question.questionId);
                QuestionDetail.questionsequence = sequence[0].ToString();
            }
            else
            {
                List<int> sequence = GetSortQuestionSequence(QuestionDetail.childquestionlist[0].childid);
                QuestionDetail.questionsequence = sequence[0].ToString();
                QuestionDetail.childquestionlist[0].sequenceno = sequence[1].ToString();
            }
            SetStudentAnswer(obj);
        }

        /// <summary>
        /// For the connection-section kinds, each answer takes the first child's type level, so
        /// SetStudentAnswer sees the child connection type. If such a question has no children, the
        /// answers keep their previous type level. Every other kind copies the question's own type
        /// level. A null result list changes nothing.
        /// </summary>
        public void SetQuestionTypeLevel(GetComparedQuestionResultResp obj)
        {
            if (obj.comparedUserResultList == null) { return; }
            foreach (GetComparedQuestionResultResp.UserAnswerInfo info in obj.comparedUserResultList)
            {
                if (obj.question.typeLevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.连线小节题)
                    || obj.question.typeLevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.连线大节题))
                {
                    // 连线大题/连线小题 特殊处理
                    if (obj.question.childQuestionList != null && obj.question.childQuestionList.Count > 0)
                    {
                        info.typelevel = obj.question.childQuestionList[0].typeLevel;
                    }
                }
                else
                {
                    info.typelevel = obj.question.typeLevel;
                }
            }
        }

        /// <summary>
        /// Replaces both side objects with fresh ones and fills them only when the response holds
        /// exactly two results. With fewer than two, or with three or more, both sides stay empty
        /// objects. Name visibility carries over from the previous left side, or from the launch
        /// setting before any result has been shown.
        /// </summary>
        private void SetStudentAnswer(GetComparedQuestionResultResp obj, bool isRandom = false)
        {
            Visibility nameVisibility = _studentNameInitVisibility;
            if (ComparedUserResultLeft != null) { nameVisibility = ComparedUserResultLeft.StudentNameVisibility; }

            List<string> cmpUid = new List<string>();
            // The previous pair is captured before the sides are replaced, for the swap check
            // below.
            if (isRandom)
            {
                if (ComparedUserResultLeft != null) { cmpUid.Add(ComparedUserResultLeft.userId); }
                if (ComparedUserResultRight != null) { cmpUid.Add(ComparedUserResultRight.userId); }
            }

            ComparedUserResultLeft = new GetComparedQuestionResultResp.ComparedUserResult();
            ComparedUserResultRight = new GetComparedQuestionResultResp.ComparedUserResult();

            if (obj.comparedUserResultList == null || obj.comparedUserResultList.Count <= 0 || obj.comparedUserResultList.Count < 2) { return; }
            if (obj.comparedUserResultList.Count == 2)
            {
                // When a random request returns the same two students in the same order, the list
                // is reversed so they change sides. For example, previous left u1 and right u2
                // with a response of [u1, u2] shows u2 on the left and u1 on the right.
                if (isRandom && cmpUid.Count > 1 && obj.comparedUserResultList[0].userId == cmpUid[0] && obj.comparedUserResultList[1].userId == cmpUid[1])
                {
                    obj.comparedUserResultList.Reverse(0, 2);
                }

                ComparedUserResultLeft.typeLevel = obj.comparedUserResultList[0].typelevel;
                ComparedUserResultLeft.userName = obj.comparedUserResultList[0].userName;
                ComparedUserResultLeft.userId = obj.comparedUserResultList[0].userId;
                ComparedUserResultLeft.IsLeft = true;
                ComparedUserResultLeft.StudentNameVisibility = nameVisibility;

                ComparedUserResultRight.typeLevel = obj.comparedUserResultList[1].typelevel;
                ComparedUserResultRight.userName = obj.comparedUserResultList[1].userName;
                ComparedUserResultRight.userId = obj.comparedUserResultList[1].userId;
                ComparedUserResultRight.IsLeft = false;
                ComparedUserResultRight.StudentNameVisibility = nameVisibility;
                // The first result's type level decides the rendering for both sides. Connection
                // questions get a connection model built from the question; others get converted
                // answer content using the question's auto-mark flag.
                if (obj.comparedUserResultList[0].typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.ConnectionQuestion))
                {
                    ComparedUserResultLeft.questionConnection = StudentAnswerComparedConvert.ConnectionStudentAnswerConvert(obj.question, obj.comparedUserResultList[0]);
                    ComparedUserResultRight.questionConnection = StudentAnswerComparedConvert.ConnectionStudentAnswerConvert(obj.question, obj.comparedUserResultList[1]);
                }
                else
                {
                    ComparedUserResultLeft.userResultContent = StudentAnswerComparedConvert.ComparedUserResultConvert(obj.comparedUserResultList[0], obj.question.isAutoMark);
                    ComparedUserResultRight.userResultContent = StudentAnswerComparedConvert.ComparedUserResultConvert(obj.comparedUserResultList[1], obj.question.isAutoMark);
                }


                // A missing answer list or an empty first answer content marks that side as not
                // submitted; otherwise hasSubmit keeps the value of the freshly created object.
                if (obj.comparedUserResultList[0].answerList == null || obj.comparedUserResultList[0].answerList.Count <= 0 || string.IsNullOrEmpty(obj.comparedUserResultList[0].answerList[0].content))
                {
                    ComparedUserResultLeft.hasSubmit = false;
                }
                if (obj.comparedUserResultList[1].answerList == null || obj.comparedUserResultList[1].answerList.Count <= 0 || string.IsNullOrEmpty(obj.comparedUserResultList[1].answerList[0].content))
                {
                    ComparedUserResultRight.hasSubmit = false;
                }
            }
        }

        /// <summary>
        /// Finds the neighbour of questionId by sequence number. The first entry with that id gives
        /// the current number, and the entry numbered one lower or higher is returned. For example,
        /// current "3" returns the entry numbered "2" for Up and "4" for Down. Null comes back at
        /// either end, for an unknown id, or for a non-numeric sequenceNo.
        /// </summary>
        public GetComparedQuestionResultResp.sortedQuestion GetSortedQuestion(string questionId, TypeEnum type)
        {
            if (SortedQuestionList == null || SortedQuestionList.Count <= 0) { return null; }
            List<GetComparedQuestionResultResp.sortedQuestion> list = SortedQuestionList.Where(o => o.questionId == questionId).ToList();
            if (list.Count <= 0) { return null; }
            // "0" marks the first position and Count-1 the last, so stepping past either end gives
            // null.
            if (type == TypeEnum.Up && list[0].sequenceNo == "0") { return null; }
            if (type == TypeEnum.Down)
            {
                if (list[0].sequenceNo == (SortedQuestionList.Count - 1).ToString()) { return null; }
            }
            int currenNo;
            if (!int.TryParse(list[0].sequenceNo, out currenNo)) { return null; }
            var selectList = new List<GetComparedQuestionResultResp.sortedQuestion>();
            if (type == TypeEnum.Up)
            {
                selectList = SortedQuestionList.Where(o => o.sequenceNo == (currenNo - 1).ToString()).ToList();
            }
            else if (type == TypeEnum.Down)
            {
                selectList = SortedQuestionList.Where(o => o.sequenceNo == (currenNo + 1).ToString()).ToList();
            }
            if (selectList.Count <= 0) { return null; }
            return selectList[0];
        }

        /// <summary>
        /// Returns the list position of the first entry with questionId. A null or empty list gives
        /// -1, and an absent id gives 0, the same value as the first entry.
        /// </summary>
        public int GetSortedQuestionIndex(string questionId)
        {
            if (SortedQuestionList == null || SortedQuestionList.Count <= 0) { return -1; }
            List<GetComparedQuestionResultResp.sortedQuestion> list = SortedQuestionList.Where(o => o.questionId == questionId).ToList();
            if (list.Count <= 0) { return 0; }
            return SortedQuestionList.IndexOf(list[0]);
        }

        /// <summary>
        /// Computes display numbers for questionId. The first value counts top-level items up to
        /// and including its own: each standalone entry counts once, and each parent id counts once
        /// at its first child. The second value, added only for a child, is its 1-based place among
        /// entries with the same parent. Example list A, B(P), C(P), D: C gives [2, 2] and D gives
        /// [3]. A null or empty list, or an absent id, gives [1, 1].
        /// </summary>
        public List<int> GetSortQuestionSequence(string questionId)
        {
            List<int> seqList = new List<int>();
            if (SortedQuestionList == null || SortedQuestionList.Count <= 0)
            {
                seqList.Add(1);
                seqList.Add(1);
                return seqList;
            }
            int count = GetSortedQuestionIndex(questionId);
            if (count != -1)
            {
                List<GetComparedQuestionResultResp.sortedQuestion> selectQuestionList = SortedQuestionList.Where(o => o.questionId == questionId).ToList();
                if (!selectQuestionList.Any())
                {
                    seqList.Add(1);
                    seqList.Add(1);
                    return seqList;
                }
                List<string> mainList = new List<string>();
                int first = 0;
                // The loop stops at the target entry; entries whose parent was already counted add
                // nothing, so a later child of the same parent keeps that parent's number.
                foreach (var sor in SortedQuestionList)
                {
                    if (sor.questionId == questionId)
                    {
                        if (string.IsNullOrEmpty(sor.parentQuestionId))
                        {
                            first++;
                            break;
                        }
                        if (!string.IsNullOrEmpty(sor.parentQuestionId) && mainList.IndexOf(sor.parentQuestionId) <= -1)
                        {
                            mainList.Add(sor.parentQuestionId);
                            first++;
                            break;
                        }
                        break;
                    }
                    if (string.IsNullOrEmpty(sor.parentQuestionId)) { first++; continue; }
                    if (!string.IsNullOrEmpty(sor.parentQuestionId) && mainList.IndexOf(sor.parentQuestionId) <= -1)
                    {
                        mainList.Add(sor.parentQuestionId);
                        first++;
                    }
                }
                seqList.Add(first);
                if (!string.IsNullOrEmpty(selectQuestionList[0].parentQuestionId))
                {
                    List<GetComparedQuestionResultResp.sortedQuestion> childList = SortedQuestionList.Where(o => o.parentQuestionId == selectQuestionList[0].parentQuestionId).ToList();
                    if (childList.Any())
                    {
                        seqList.Add(childList.IndexOf(selectQuestionList[0]) + 1);
                    }
                }
            }
            else
            {
                seqList.Add(1);
                seqList.Add(1);
            }
            return seqList;
        }

        /// <summary>
        /// Entry point called by the host with the launch data; it must run before the commands,
        /// which read ComparedQuestionResultReq, SortedQuestionList and FontSizeChangeService.
        /// </summary>
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            _resourceInfo = resourceInfo;

            FontSizeChangeService = PlayerFactory.GetFontSizeChangeService(resourceInfo);
            // The font size control is shown only in the SmallProp environment.
            FontSizeChangeService.Visibility = resourceInfo.UsageEnvironment == ResourceEnvironment.SmallProp ? Visibility.Visible : Visibility.Collapsed;

            var addinfo = resourceInfo.AddInfo.Reserve as QuestionRatioParam;
            // Without QuestionRatioParam launch data, the stored request, record and sorted list
            // keep their defaults and nothing is rendered.
            if (addinfo == null) { return; }

            ComparedQuestionResultReq = new GetComparedQuestionResultReq
                                        {
                                            publishId = addinfo.PublishId,
                                            classId = addinfo.ClassId,
                                            questionId = addinfo.QuestionId,
                                            parentQuestionId = addinfo.ParentQuestionId,
                                            randomSelect = "0",
                                            userIdList = addinfo.CompareUserIdList.IsNotEmpty() ? new List<string>(addinfo.CompareUserIdList) : null,
                                        };

            OutdatedCourseRecordReq = addinfo.Record ?? new OutdatedCourseRecord();

            // Names start hidden unless IsNameVisable is present and true; this value is used only
            // until a left result exists.
            _studentNameInitVisibility = !addinfo.IsNameVisable.HasValue || !addinfo.IsNameVisable.Value ? Visibility.Collapsed : Visibility.Visible;

            if (resourceInfo.ResourceDetails is GetComparedQuestionResultResp)
            {
                GetComparedQuestionResultResp resp = resourceInfo.ResourceDetails as GetComparedQuestionResultResp;
                if (resp.sortedQuestionList != null)
                {
                    // Entries are copied into new objects holding just the parent id, question id
                    // and sequence number, so edits here do not touch the response list.
                    SortedQuestionList = new List<GetComparedQuestionResultResp.sortedQuestion>();
                    foreach (GetComparedQuestionResultResp.sortedQuestion obj in resp.sortedQuestionList)
                    {
                        GetComparedQuestionResultResp.sortedQuestion question = new GetComparedQuestionResultResp.sortedQuestion
                                                                                {
                                                                                    parentQuestionId = obj.parentQuestionId,
                                                                                    questionId = obj.questionId,
                                                                                    sequenceNo = obj.sequenceNo
                                                                                };
                        SortedQuestionList.Add(question);
                    }
                }
                // Initial render of the question and students that arrived with the resource,
                // without a server call.
                ComparedQuestionResultConvert(resp);
            }
        }

        /// <summary>
        /// Returns false, so no download is requested before the view is shown.
        /// </summary>
        public bool IsNeedDownload()
        {
            return false;
        }

        public event CloseEventHandler CloseEvent;

        /// <summary>
        /// The handler does nothing, so closing is never cancelled here.
        /// </summary>
        public void Closing(object sender, CancelEventArgs e)
        {
        }
    }
}
