/*
 * Backs the paper-review comparison view for one course record. It holds the paper's answer
 * results and a student list, lets the user pick two students, and opens a comparison resource
 * carrying the chosen students, the starting question and the ordered question list. It listens
 * for two paper messages, one naming the question and student picked elsewhere and one naming the
 * students being compared, and updates the stored question, name visibility and student flags from
 * them. Messages for another record or class are ignored, and Dispose drops both subscriptions
 * made in the constructor.
 */
using AddinService.Message;
using AddinService.Model.Ratio;
using AddinService.Model.Resource;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Paper.GetComparedQuestionResult;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.JsonModel.TaskRecord.getPaperAnswerResult;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.TaskRecord.ViewModel.Examination
{
    public class ExamRatioLibraryViewModel : ViewModelBase
    {
        /// <summary>
        /// 题的详细内容
        /// </summary>
        private JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question _questionDetail;

        /// <summary>
        /// Must be assigned before Load runs, since Load enumerates it directly. The message
        /// handlers and StartRatioCommand_Execute instead return early when it is null or empty.
        /// </summary>
        private ObservableCollection<GroupStudent> _student4GroupList;
        /// <summary>
        /// 学生列表
        /// </summary>
        public ObservableCollection<GroupStudent> Student4GroupList
        {
            get { return _student4GroupList; }
            set
            {
                _student4GroupList = value;
                // The raised name matches the property, so bindings to
                // Student4GroupList are notified by this setter.
                RaisePropertyChanged("Student4GroupList");
            }
        }
        /// <summary>
        /// 试卷作答结果
        /// </summary>
        public GetPaperAnswerResultResp PaperResult { get; set; }
        /// <summary>
        /// 子任务信息
        /// </summary>
        public AddinService.Model.TeachTask.TeachChildTaskInfo ChildTaskInfo { get; set; }
        /// <summary>
        /// 试卷作答记录
        /// </summary>
        private readonly RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity.OutdatedCourseRecord _taskRecord;

        /// <summary>
        /// Defaults to Visibility.Visible, the enum's zero value, so names are shown until a
        /// MSG_CHANGESTUDENT message carries IsNameVisable.
        /// </summary>
        private Visibility _nameVisibility;
        private ICommand _studentRemoveCommand;
        private ICommand _startRatioCommand;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ExamRatioLibraryViewModel(JsonModel.TaskRecord.GetRecordOfTeachingActivity.OutdatedCourseRecord taskRecord)
        {
            // The record is kept by reference, and StartRatioCommand_Execute may fill its
            // contentId and courseRecordName from the paper result, changing the caller's object.
            _taskRecord = taskRecord;
            var messang = CoreFactory.GetInstance().GetMessangerService();
            // Both handlers are registered with this instance as the owner, which is what Dispose
            // passes to UnRegister to remove them.
            messang.GetMessanger().Register(PaperMsg.MSG_CHECKEDQUESTION, 
                (ChangeQuestionParam param) => CompareQuestion(param), this);//试卷讲评：对比题目
            messang.GetMessanger().Register(PaperMsg.MSG_CHANGESTUDENT, 
                (StudentChangeParam param) => OnChangeStudent(param), this);//试卷讲评：切换学生
            

        }

        /// <summary>
        /// 学生移除命令
        /// </summary>
        public ICommand StudentRemoveCommand
        {
            // The RelayCommand is created on first read and then cached. Its parameter is expected
            // to be the GroupStudent to remove.
            get { return _studentRemoveCommand ?? (_studentRemoveCommand = new RelayCommand<object>(StudentRemoveCommandExecute)); }
        }

        /// <summary>
        /// 开始讲评命令
        /// </summary>
        public ICommand StartRatioCommand
        {
            get { return _startRatioCommand ?? (_startRatioCommand = new RelayCommand(StartRatioCommand_Execute)); }
        }

        //发起讲评
        public void Load()
        {
            // Checks every visible student in list order. The comparison starts once, at the
            // moment the second one is checked; later visible students are still checked but do
            // not start it again. With fewer than two visible students nothing starts.
            var checkedCount = 0;
            foreach (var groupStudent in Student4GroupList.Where(o => o.IsVisibility == Visibility.Visible))
            {
                groupStudent.IsChecked = true;
                checkedCount++;
                if (checkedCount == 2)
                {
                    //2个默认学生命令讲评
                    StartRatioCommand_Execute();
                }
            }
        }

        /// <summary>
        /// 判断参数是否为当前作答记录
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public bool CheckParam(ChangeQuestionParam param)
        {
            // Accepts a message only when it is non-null and both its PublishId and ClassId equal
            // the record's courseRecordId and classId. CompareQuestion applies the same filter.
            if (param == null
                || (!Equals(_taskRecord.courseRecordId, param.PublishId))
                || (!Equals(_taskRecord.classId, param.ClassId))
                )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 学生移除命令执行
        /// </summary>
        /// <param name="context"></param>
        private void StudentRemoveCommandExecute(object context)
        {
            // A parameter that is not a GroupStudent becomes null, and removing null leaves the
            // list unchanged.
            GroupStudent groupStudent = context as GroupStudent;
            Student4GroupList.Remove(groupStudent);
        }

        /// <summary>
        /// 开始讲评命令执行
        /// </summary>
        private void StartRatioCommand_Execute()
        {
            // Requires a paper result, a non-empty student list and exactly two checked students.
            // Otherwise it stops, showing a prompt only in the wrong-count case.
            if (PaperResult == null || CollectionUtils.IsEmpty(Student4GroupList))
            {
                return;
            }
            if (Student4GroupList.Count(o => o.IsChecked) != 2)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_Select2Students"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            QuestionRatioParam questionRatioParam = new QuestionRatioParam { PublishId = _taskRecord.courseRecordId, ClassId = _taskRecord.classId };

            ObservableCollection<GroupInfo> groupInfoList = PaperResult.groupInfoList;
            // When no question has been chosen through CompareQuestion or OnChangeStudent, the
            // comparison starts on the first question of the first level of the first student in
            // the first group. The long guard checks each step of that path and shows a data error
            // if any step is missing.
            if (_questionDetail == null || string.IsNullOrEmpty(_questionDetail.questionid))
            {
                if (groupInfoList == null || groupInfoList.Count <= 0
                   || groupInfoList[0].student4GroupList == null || groupInfoList[0].student4GroupList.Count <= 0
                   || groupInfoList[0].student4GroupList[0] == null || groupInfoList[0].student4GroupList[0].paperLevelList == null
                   || groupInfoList[0].student4GroupList[0].paperLevelList.Count <= 0
                   || groupInfoList[0].student4GroupList[0].paperLevelList[0] == null
                   || groupInfoList[0].student4GroupList[0].paperLevelList[0].questionResultNumInfoList == null
                   || groupInfoList[0].student4GroupList[0].paperLevelList[0].questionResultNumInfoList.Count <= 0
                   || groupInfoList[0].student4GroupList[0].paperLevelList[0].questionResultNumInfoList[0] == null)
                {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TaskRecord_PaperDataException"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    return;
                }
                // A non-empty childId means the entry is a sub-question: the child becomes
                // QuestionId and its questionId becomes the parent. Otherwise the question stands
                // alone with an empty parent.
                if (!string.IsNullOrEmpty(groupInfoList[0].student4GroupList[0].paperLevelList[0].questionResultNumInfoList[0].childId))
                {
                    questionRatioParam.QuestionId = groupInfoList[0].student4GroupList[0].paperLevelList[0].questionResultNumInfoList[0].childId;
                    questionRatioParam.ParentQuestionId = groupInfoList[0].student4GroupList[0].paperLevelList[0].questionResultNumInfoList[0].questionId;
                }
                else
                {
                    questionRatioParam.QuestionId = groupInfoList[0].student4GroupList[0].paperLevelList[0].questionResultNumInfoList[0].questionId;
                    questionRatioParam.ParentQuestionId = "";
                }
            }
            else
            {
                // When the chosen question has child questions, its first child is compared and
                // the chosen question becomes the parent.
                if (_questionDetail.childquestionlist == null || _questionDetail.childquestionlist.Count <= 0)
                {
                    questionRatioParam.QuestionId = _questionDetail.questionid;
                    questionRatioParam.ParentQuestionId = "";
                }
                else
                {
                    questionRatioParam.QuestionId = _questionDetail.childquestionlist[0].childid;
                    questionRatioParam.ParentQuestionId = _questionDetail.questionid;
                }
            }
            //对比的学生ID集
            if (CollectionUtils.IsNotEmpty(Student4GroupList))
            {
                // Collects the ids of checked students in list order; after the count check above,
                // this yields two ids.
                questionRatioParam.CompareUserIdList = new List<string>();
                foreach (GroupStudent groupStudent in Student4GroupList)
                {
                    if (groupStudent.IsChecked)
                    {
                        questionRatioParam.CompareUserIdList.Add(groupStudent.studentId);
                    }
                }
            }
            //作答题目
            List<GetComparedQuestionResultResp.sortedQuestion> sortedQuestions = new List<GetComparedQuestionResultResp.sortedQuestion>();
            // The ordered question list is built from the levels of the first student in the first
            // group, skipping levels with no questions. If that path is missing, the list is sent
            // empty.
            if (groupInfoList != null && groupInfoList.Count > 0
                && groupInfoList[0].student4GroupList != null && groupInfoList[0].student4GroupList.Count > 0
                && groupInfoList[0].student4GroupList[0] != null
                && groupInfoList[0].student4GroupList[0].paperLevelList != null
                && groupInfoList[0].student4GroupList[0].paperLevelList.Count > 0
                && groupInfoList[0].student4GroupList[0].paperLevelList[0] != null)
            {
                int sequenceNo = 0;
                foreach (LevelResultInfo levelResultInfo in groupInfoList[0].student4GroupList[0].paperLevelList)
                {
                    if (levelResultInfo.questionResultNumInfoList == null
                        || levelResultInfo.questionResultNumInfoList.Count <= 0)
                        continue;
                    foreach (questionResultNumInfo questionResultNumInfo in levelResultInfo.questionResultNumInfoList)
                    {
                        GetComparedQuestionResultResp.sortedQuestion sortedQuestion = new GetComparedQuestionResultResp.sortedQuestion();
                        if (string.IsNullOrEmpty(questionResultNumInfo.childId))
                        {
                            sortedQuestion.questionId = questionResultNumInfo.questionId;
                        }
                        else
                        {
                            sortedQuestion.questionId = questionResultNumInfo.childId;
                            sortedQuestion.parentQuestionId = questionResultNumInfo.questionId;
                        }
                        // sequenceNo runs from 0 across all levels and is sent as a string. For
                        // example, levels holding 2 and 3 questions give 0 and 1, then 2, 3 and 4.
                        sortedQuestion.sequenceNo = sequenceNo.ToString();
                        sequenceNo++;
                        sortedQuestions.Add(sortedQuestion);
                    }
                }
            }
            questionRatioParam.SortedQuestions = sortedQuestions;

            if (PaperResult != null && _taskRecord != null)
            {
                if (String.IsNullOrEmpty(_taskRecord.contentId))
                {
                    // Missing record fields are filled from the paper, so the resource title and
                    // the record sent below carry the paper's id and exam name.
                    _taskRecord.contentId = PaperResult.paperId;
                }
                if (String.IsNullOrEmpty(_taskRecord.courseRecordName))
                {
                    _taskRecord.courseRecordName = PaperResult.examName;
                }
            }

            questionRatioParam.Record = _taskRecord;
            questionRatioParam.IsNameVisable = _nameVisibility == Visibility.Visible ? true : false;
            // The comparison opens as an integrated PaperComparison resource whose id is the
            // course record id. All comparison details travel in the reserve argument as
            // questionRatioParam.
            ResourceInfo rinfo = new ResourceInfo
            {
                Title = LanguageFactory.LanguageKeys.GlobalLanguage_StudentsAnswerContrast + _taskRecord.courseRecordName,
                AuthorId = "",
                EncryptInfo = new ResourceEncryptInfo { EncryptState = ResourceEncryptStatus.GetNotDecryption() },
                ResourceDetails = null,
                TypeInfo = new ResourceTypeInfo
                {
                    FileExtension = "",
                    TypeHot = AddinService.Enum.Resource.HotType.PaperComparison
                },
                UriInfo = new ResourceUriInfo
                {
                    IsStream = false,
                    Uri = ""
                },
                Id = _taskRecord.courseRecordId,
                ShowType = AddinService.Enum.Resource.ResourceShowType.Integrate
            };

            var bizContext = CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>();
            bizContext.LoadMedia(rinfo, AddinService.Enum.Resource.ResourceShowType.Integrate, reserve: questionRatioParam);
        }

        #region 试卷讲评通讯消息
        /// <summary>
        /// 进行题目对比
        /// </summary>
        /// <param name="param">对比的题目</param>
        private void CompareQuestion(ChangeQuestionParam param)
        {
            // The question detail is stored only after the null and record checks pass. It is kept
            // even when it carries no StudentId, so a later start still uses it.
            if (PaperResult == null || CollectionUtils.IsEmpty(Student4GroupList) || param == null || param.QuestionDetail == null)
            {
                return;
            }
            if (!Equals(_taskRecord.courseRecordId, param.PublishId)
                || (!Equals(_taskRecord.classId, param.ClassId)))
            {
                return;
            }
            _questionDetail = param.QuestionDetail;
            if (string.IsNullOrEmpty(_questionDetail.StudentId))
            {
                return;
            }
            // 状态初始化
            if (CollectionUtils.IsEmpty(PaperResult.groupInfoList))
            {
                return;
            }
            // Walks every group of the paper result, unchecking each student and checking the one
            // whose id matches the message's StudentId. That student's groupName gets the group
            // name in parentheses; for example, group A becomes "(A)".
            foreach (GroupInfo groupInfo in PaperResult.groupInfoList)
            {
                if (!CollectionUtils.IsEmpty(groupInfo.student4GroupList))
                {
                    foreach (GroupStudent student in groupInfo.student4GroupList)
                    {
                        student.IsChecked = false;
                        if (student.studentId.Equals(_questionDetail.StudentId))
                        {
                            if (!string.IsNullOrEmpty(groupInfo.groupName))
                            {
                                student.groupName = "(" + groupInfo.groupName + ")";
                            }
                            student.IsChecked = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="param">数据</param>
        private void OnChangeStudent(StudentChangeParam param)
        {
            if (PaperResult == null || CollectionUtils.IsEmpty(Student4GroupList))
            {
                return;
            }
            if (!Equals(param.PublishId, _taskRecord.courseRecordId) || !Equals(param.ClassId, _taskRecord.classId))
            {
                return;
            }
            // An empty id list resets the flags: with both ids null, students that have an id end
            // up neither checked nor current.
            if (CollectionUtils.IsEmpty(param.CompareUserIdList))
            {
                RefreshStudentCheckState();
                return;
            }
            if (param.QuestionDetail != null)
            {
                _questionDetail = param.QuestionDetail;
            }
            // Question and name visibility change only when the message carries them; values the
            // message omits keep their previous state.
            if (param.IsNameVisable.HasValue)
            {
                _nameVisibility = param.IsNameVisable.Value ? Visibility.Visible : Visibility.Collapsed;
            }
            // The first id marks the current student and the second the compared one. A single-id
            // list changes no flags.
            if (param.CompareUserIdList.Count >= 2)
            {
                RefreshStudentCheckState(param.CompareUserIdList[0], param.CompareUserIdList[1]);
            }
        }

        /// <summary>
        /// 刷新学生列表的对比状态
        /// </summary>
        /// <param name="currentId"></param>
        /// <param name="compareId"></param>
        private void RefreshStudentCheckState(string currentId = null, string compareId = null)
        {
            // The compared student gets both IsChecked and IsCurrent, the current student only
            // IsCurrent, and the others neither. The loop runs through DispatcherUtils.Invoke.
            DispatcherUtils.Invoke(() =>
            {
                foreach (GroupStudent student in Student4GroupList)
                {
                    student.IsChecked = Equals(student.studentId, compareId);// 对比学生状态
                    student.IsCurrent = Equals(student.studentId, currentId) || Equals(student.studentId, compareId);// 当前学生状态
                }
            });
        }
        #endregion
        /// <summary>
        /// 释放
        /// </summary>
        public override void Dispose()
        {
            // Unregisters both message handlers added in the constructor, using the same owner,
            // before the base cleanup.
            var messang = CoreFactory.GetInstance().GetMessangerService();
            messang.GetMessanger().UnRegister(PaperMsg.MSG_CHECKEDQUESTION, this);
            messang.GetMessanger().UnRegister(PaperMsg.MSG_CHANGESTUDENT, this);
            base.Dispose();
        }
    }
}
