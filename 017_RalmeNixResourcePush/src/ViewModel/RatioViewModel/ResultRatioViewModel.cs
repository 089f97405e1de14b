/*
 * Drives a view that compares two students' answers side by side. SetResourceInfo loads the task
 * record, the task type and the group list, and the GroupList setter takes the first students
 * already flagged IsChoice as SelStudent and RatioStudent. Assigning either slot marks that
 * student EverCompared "1" and, for task types "3", "16" and "20", may post a compared flag to the
 * server. The random and manual selection commands first re-fetch answers through
 * RefushStudentAnswer, which writes status, snapshots and results back into the students held in
 * GroupList. Only students whose status from GetStatus is "3" are drawn for comparison.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.TeachCenter;
using AddinService.Message;
using AddinService.Model.Ratio;
using AddinService.Model.Resource;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.JsonModel;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.JsonModel.MindMap.updateMindMapResultCompared;
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.JsonModel.PrepareLesson.updatePrepareLessonCompared;
using RalmeNix.JsonModel.PushResource.getContentTaskAnswer;
using RalmeNix.JsonModel.ResourceOperate.updateContentPutResultCompared;
using RalmeNix.JsonModel.Task.CommonModel;
using RalmeNix.JsonModel.TaskRecord.getPaperAnswerResult;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.ResourcePush.Service;
using RalmeNix.ResourcePush.View.ResultRatio;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using static MelroRex.LaunchUtils.StringUtils;
using AddinService.Interface.BusinessCommon;
using RalmeNix.JsonModel.MindMap.getMindMapDetail;
using RalmeNix.JsonModel.MindMap.getPushMindMapResultList;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.PushResource.GetContentPutAnswer;
using GlobalLanguageFactory = RalmeNix.GlobalLanguage.LanguageFactory;
using ResourcePushLanguageFactory = RalmeNix.ResourcePush.Language.LanguageFactory;

namespace RalmeNix.ResourcePush.ViewModel.RatioViewModel
{
    /// <summary>
    /// SetResourceInfo is the entry point that fills TaskType, GroupList and RatioCourseRecord. The
    /// commands and the slot setters read those values, so it has to run before any command is
    /// used.
    /// </summary>
    internal class ResultRatioViewModel : ViewModelBase, IResourceViewModel, IResourcePart
    {
        /// <summary>
        /// 资源BaseView
        /// </summary>
        public ResourceInfo CurrentResourceInfo;

        /// <summary>
        /// 选择关闭方法
        /// </summary>
        public Action CloseAction;

        #region 属性变更

        /// <summary>
        /// Starts as default(Visibility), which is Visible, so names show at first and the button
        /// text starts on the conceal label.
        /// </summary>
        private Visibility _nameVisibility;

        public Visibility NameVisibility
        {
            get { return _nameVisibility; }
            set
            {
                _nameVisibility = value;
                RaisePropertyChanged("NameVisibility");
            }
        }

        private string _isShowBtnContent = GlobalLanguageFactory.LanguageKeys.GlobalLanguage_ConcealName;

        public string IsShowBtnContent
        {
            get { return _isShowBtnContent; }
            set
            {
                _isShowBtnContent = value;
                RaisePropertyChanged("IsShowBtnContent");
            }
        }

        private string _taskType;
        /// <summary>
        /// 任务类型
        /// </summary>
        public string TaskType
        {
            get { return _taskType; }
            set
            {
                _taskType = value;
                RaisePropertyChanged("TaskType");
            }
        }

        private string _titleText;

        public string TitleText
        {
            get { return _titleText; }
            set
            {
                _titleText = value;
                RaisePropertyChanged("TitleText");
            }
        }

        private ICommand _isShowNameCommand;

        public ICommand IsShowNameCommand
        {
            get
            {
                // Only Visible counts as shown; any other value switches back to Visible. The
                // label always names the action the next press will take, so hiding the names sets
                // the show label and showing them sets the conceal label.
                return _isShowNameCommand ?? (_isShowNameCommand = new RelayCommand(delegate
                {
                    if (NameVisibility == Visibility.Visible)
                    {
                        IsShowBtnContent = GlobalLanguageFactory.LanguageKeys.GlobalLanguage_ShowName;
                        NameVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        IsShowBtnContent = GlobalLanguageFactory.LanguageKeys.GlobalLanguage_ConcealName;
                        NameVisibility = Visibility.Visible;
                    }
                }));
            }
        }

        private object _ratioCourseRecord;

        public object RatioCourseRecord
        {
            // Lazily created as an empty TeachChildTaskInfo, so reads never see null. The runtime
            // type of the record decides which refresh and compare calls do anything: each of them
            // casts with as and returns when the type does not match.
            get { return _ratioCourseRecord ?? (_ratioCourseRecord = new TeachChildTaskInfo()); }
            set
            {
                _ratioCourseRecord = value;
                RaisePropertyChanged("RatioCourseRecord");
            }
        }

        private ObservableCollection<RatioGroupInfo> _groupList;
        /// <summary>
        /// 小组集合
        /// </summary>
        public ObservableCollection<RatioGroupInfo> GroupList
        {
            get { return _groupList ?? (_groupList = new ObservableCollection<RatioGroupInfo>()); }

            set
            {
                // Assigning a list also selects students. Students missing EverCompared get "0",
                // and students flagged IsChoice are taken in group order: the first becomes
                // SelStudent only if SelStudent is still null, and every later one overwrites
                // RatioStudent. For example, with three flagged students and no current
                // SelStudent, the first becomes SelStudent and the third ends up as RatioStudent.
                _groupList = value;
                foreach (var groupInfo in value)
                {
                    foreach (var student in groupInfo.studentList)
                    {
                        if (student.EverCompared == null)
                            student.EverCompared = "0";
                        if (student.IsChoice)
                        {
                            if (SelStudent == null)
                            {
                                SelStudent = student;
                            }
                            else
                            {
                                RatioStudent = student;
                            }
                        }
                    }
                }
                // This runs after the selection above, so the chosen students already carry
                // EverCompared "1" from their setters when the round check counts.
                RefushStuStatus();
            }
        }

        /// <summary>
        /// When no student with status "3" is left at EverCompared "0", a new round starts: every
        /// student at status "3" that is not flagged IsChoice is reset to "0", and chosen students
        /// keep "1". For example, four answered students, two chosen and two already compared, give
        /// a count of 0, so the two unchosen students are reset.
        /// </summary>
        private void RefushStuStatus()
        {
            if (GroupList.SelectMany(groupInfo => groupInfo.studentList)
                .Count(student => student.EverCompared.Equals("0") && student.status.Equals("3")) < 1)
            {
                foreach (var groupInfo in GroupList)
                {
                    foreach (var student in groupInfo.studentList)
                    {
                        if (!student.IsChoice)
                            if (student.status.Equals("3"))
                                student.EverCompared = "0";
                    }
                }
            }
        }

        private TaskResultModel _selStudent;
        /// <summary>
        /// 选中的学生
        /// </summary>
        public TaskResultModel SelStudent
        {
            get { return _selStudent; }

            set
            {
                // EverCompared is set to "1" before the update call. UpdateEverComparedStatus
                // reads the member spelled everCompared together with status, and it sends the
                // server update only when that member is exactly "0" and status is "3".
                _selStudent = value;
                _selStudent.EverCompared = "1";
                UpdateEverComparedStatus(_selStudent);
                RaisePropertyChanged("SelStudent");
            }
        }

        private TaskResultModel _ratioStudent;
        /// <summary>
        /// 对比选择的2个学生
        /// </summary>
        public TaskResultModel RatioStudent
        {
            get { return _ratioStudent; }

            set
            {
                // Same steps as SelStudent: the local flag is set first, and then the server
                // update may be sent for this student.
                _ratioStudent = value;
                _ratioStudent.EverCompared = "1";
                UpdateEverComparedStatus(_ratioStudent);
                RaisePropertyChanged("RatioStudent");
            }
        }

        #endregion

        /// <summary>
        /// Stays null until SwitchPictureCommandExecute runs, so a picture refresh before any
        /// switch sends a null putId.
        /// </summary>
        private string _resourcePublishId;

        private ICommand _randomChoiceStudentCommand;
        /// <summary>
        /// 随机选择一对学生
        /// </summary>
        public ICommand RandomChoiceStudentCommand
        {
            get
            {
                return _randomChoiceStudentCommand ??
                    (_randomChoiceStudentCommand = new RelayCommand(RandomChoiceStudent));
            }
        }

        /// <summary>
        /// Blocks re-entry while a refresh and draw are running. The finally block clears it even
        /// when they throw.
        /// </summary>
        private bool _isSearchIng;
        private void RandomChoiceStudent()
        {
            try
            {
                // For type "20", the public IsCanSearch flag is also consumed. This is the only
                // place in the class that touches it, and it sets it to false, so later draws for
                // that type return early here unless it is set true from outside.
                if (TaskType.Equals("20"))
                {
                    if (!IsCanSearch)
                    { return; }
                    IsCanSearch = false;
                }

                //如果上一个还在运行不允许重复运行
                if (_isSearchIng)
                {
                    return;
                }
                _isSearchIng = true;
                // Answers are re-fetched first, so ChoiceStudent draws from current statuses
                // rather than from those loaded with GroupList.
                RefushStudentAnswer();
                ChoiceStudent();
            }
            catch (Exception ex)
            {
                // Any failure in the refresh or the draw is logged with its message and swallowed,
                // so the command raises nothing to the view.
                Log.Write(Log.LogType.Application, "随机选择异常，异常信息: " + ex.Message);
            }
            finally
            {
                _isSearchIng = false;
            }
        }

        public List<GroupStudent> GetAllStudent()
        {
            // Projects every student with status "3", across all groups, into new GroupStudent
            // objects that carry only id, name and status. EverCompared and answers are not
            // carried over.
            return GetStudentList().Where(o => o.status.Equals("3"))
                .Select(studentInfo => new GroupStudent
                {
                    studentId = studentInfo.studentId,
                    studentName = studentInfo.studentName,
                    status = studentInfo.status
                }).ToList();
        }

        /// <summary>
        /// Picks a new pair from students at status "3", case by case on their count. Fewer than
        /// two shows a prompt. Exactly two fixes the pair. Otherwise it prefers students not yet
        /// compared, resets the round when none remain, and fills the rest by random draw.
        /// </summary>
        private void ChoiceStudent()
        {
            var students = GetStudentList();
            var result = students.Where(o => o.status.Equals("3")).ToArray();
            if (result.Count() < 2)
            {
                // The MSG_DownComplate notice goes out in this case and in the two-student case,
                // but not in the later branches.
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().
                    NotifyColleagues(PushMsg.MSG_DownComplate);
                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(ResourcePushLanguageFactory.LanguageKeys.ResourcePush_NoRandom,
                    MsgButton.OK,
                    GlobalLanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.AddInType);
                return;
            }
            if (result.Count() == 2)
            {
                // With exactly two answered students only the order can change. If SelStudent is
                // not result[0], result[0] becomes SelStudent; otherwise the two swap, so the
                // current SelStudent moves to the RatioStudent slot. Example: SelStudent A with
                // answered [A, B] gives SelStudent B and RatioStudent A.
                if (SelStudent.studentId != result[0].studentId)
                {
                    SelStudent = result[0];
                    RatioStudent = result[1];
                }
                else
                {
                    SelStudent = result[1];
                    RatioStudent = result[0];
                }
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().
                    NotifyColleagues(PushMsg.MSG_DownComplate);
                return;
            }

            var notEverCompareStudent = students.Where(o => o.EverCompared.Equals("0") && o.status.Equals("3"));
            // A Where query is not an array, so the as cast yields null here and ToArray runs. The
            // result is then enumerated only once.
            var notEverComparedStudent = notEverCompareStudent as TaskResultModel[] ??
                                         notEverCompareStudent.ToArray();
            // When every answered student has been compared, EverCompared is reset to "0" on all
            // students through the plain property, with no server call. The query is then rerun,
            // so every answered student becomes a candidate again.
            if (!notEverComparedStudent.Any())
            {
                foreach (var student in students)
                {
                    student.EverCompared = "0";
                }
                notEverCompareStudent = students.Where(o => o.EverCompared.Equals("0") && o.status.Equals("3"));
                notEverComparedStudent = notEverCompareStudent as TaskResultModel[] ?? notEverCompareStudent.ToArray();
            }
            // With exactly two uncompared students, both are taken in list order and nothing is
            // drawn at random.
            if (notEverComparedStudent.Count() == 2)
            {
                SelStudent = notEverComparedStudent[0];
                RatioStudent = notEverComparedStudent[1];
                return;
            }
            if (notEverComparedStudent.Count() == 1)
            {
                // A single uncompared student becomes SelStudent, and its setter marks it "1".
                // Every other student marked "1" is then cleared to "0", so the partner can be any
                // other answered student, and SelStudent drops out of stuArray.
                // GenerateNumber2(count - 1, 2) draws two distinct indexes and only the first is
                // used. For example, four other answered students give indexes drawn from 0 to 3.
                SelStudent = notEverComparedStudent[0];
                foreach (var student in students)
                {
                    if (student.EverCompared.Equals("1") && !student.studentId.Equals(SelStudent.studentId))
                        student.EverCompared = "0";
                }
                var stu = students.Where(o => o.EverCompared.Equals("0") && o.status.Equals("3"));
                var stuArray = stu as TaskResultModel[] ?? stu.ToArray();
                var num = GenerateNumber2(stuArray.Count() - 1, 2);
                if (num.Count > 0)
                {
                    RatioStudent = stuArray[num[0]];
                }
                return;
            }
            // Only three or more uncompared students reach the block below, where two distinct
            // random indexes pick both students. Example: five candidates call GenerateNumber2(4,
            // 2); if it returns [3, 0], candidate 3 becomes SelStudent and candidate 0 becomes
            // RatioStudent.
            if (notEverComparedStudent.Count() <= 2) return;
            {
                var number = GenerateNumber2(notEverComparedStudent.Count() - 1, 2);
                if (number.Count <= 1) return;
                SelStudent = notEverComparedStudent[number[0]];
                RatioStudent = notEverComparedStudent[number[1]];
            }
        }

        /// <summary>
        /// Draws iRandCount distinct values from 0 to iMax inclusive, without replacement. It fills
        /// a pool with every value, and each round takes a random index, records that value and
        /// removes it from the pool. Example: iMax 3 and iRandCount 2 start with the pool
        /// [0,1,2,3]; drawing index 1 takes 1 and leaves [0,2,3], then drawing index 2 takes 3, so
        /// the result is [1,3].
        /// </summary>
        public List<int> GenerateNumber2(int iMax, int iRandCount)
        {
            var list = new List<int>(iMax);
            var take = new List<int>(iRandCount);
            var random = new Random();
            for (int i = 0; i <= iMax; i++)
                list.Add(i);
            for (int m = 1; m <= iRandCount; m++)
            {
                int indexofnum = random.Next(0, list.Count);
                int n = list[indexofnum];
                take.Add(n);
                list.RemoveAt(indexofnum);
            }
            return take;
        }

        private ICommand _choiceStudentCommand;
        /// <summary>
        /// 选择学生
        /// </summary>
        public ICommand ChoiceStudentCommand
        {
            get
            {
                return _choiceStudentCommand ??
                    (_choiceStudentCommand = new RelayCommand<TaskResultModel>(GetStudent));
            }
        }

        /// <summary>
        /// 获取选择的学生信息
        /// </summary>
        /// <param name="student"></param>
        private void GetStudent(TaskResultModel student)
        {
            //选择学生之前，先检查一下提交状态
            RefushStudentAnswer();
            // For type "20", a click opens a separate picker. Every student's IsChoice and
            // IsCurrent are cleared. The clicked student then gets IsCurrent only, even when it
            // belongs to the current pair, and the other members of the current pair get both
            // flags. The picker's result comes back through OnClose.
            if (TaskType.Equals("20"))
            {
                foreach (var groupInfo in GroupList)
                {
                    foreach (var studentInfo in groupInfo.studentList)
                    {
                        if (studentInfo.IsChoice)
                            studentInfo.IsChoice = false;
                        if (studentInfo.IsCurrent)
                            studentInfo.IsCurrent = false;
                        if (!studentInfo.studentId.Equals(student.studentId))
                        {
                            if (studentInfo.studentId.Equals(SelStudent.studentId)
                                || studentInfo.studentId.Equals(RatioStudent.studentId))
                            {
                                studentInfo.IsChoice = true;
                                studentInfo.IsCurrent = true;
                            }
                        }
                        else
                            studentInfo.IsCurrent = true;
                    }

                }
                var viewModel = new ChoiceStudentViewModel { GroupList = GroupList };
                // The picker reports two student ids and a result flag to OnClose. The view is
                // handed to the teach center service's LoadMedia.
                viewModel.OnClose += OnClose;
                var view = new ChoiceStudentView { DataContext = viewModel };
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().
                    LoadMedia(view, null);
            }
            else
            {
                // For other task types, a click only moves focus within the current pair: the
                // matching student gets IsCurrent and loses IsChoice, and the other student loses
                // IsCurrent. A student outside the pair changes no flags. In every case
                // CloseAction runs if it is set.
                if (student.studentId.Equals(SelStudent.studentId))
                {
                    SelStudent.IsCurrent = true;
                    SelStudent.IsChoice = false;
                    RatioStudent.IsCurrent = false;
                }
                if (student.studentId.Equals(RatioStudent.studentId))
                {
                    SelStudent.IsCurrent = false;
                    RatioStudent.IsCurrent = true;
                    RatioStudent.IsChoice = false;
                }
                if (CloseAction != null)
                {
                    CloseAction();
                }
            }
        }

        private void OnClose(string studentId1, string studentId2, bool result)
        {
            // Applies the picker's choice only when result is true, and it reassigns only slots
            // whose id changed, so unchanged slots do not rerun their setters or the server
            // update. studentId1 normally goes to SelStudent and studentId2 to RatioStudent, but
            // an id that already fills one slot pushes the new id into the other slot. Example:
            // current pair A,B with returned C,B gives SetStudent(C,1) only; returned C,A gives
            // SetStudent(C,2).
            if (result)
            {
                if (!studentId1.Equals(SelStudent.studentId))
                {
                    if (!studentId1.Equals(RatioStudent.studentId))
                    {
                        if (!studentId2.Equals(SelStudent.studentId))
                        {
                            if (!studentId2.Equals(RatioStudent.studentId))
                            {
                                SetStudent(studentId1, 1);
                                SetStudent(studentId2, 2);
                            }
                            else
                            {
                                SetStudent(studentId1, 1);
                            }
                        }
                        else
                        {
                            SetStudent(studentId1, 2);
                        }
                    }
                    else
                    {
                        if (!studentId2.Equals(SelStudent.studentId))
                        {
                            SetStudent(studentId2, 1);
                        }
                    }
                }
                else
                {
                    if (!studentId2.Equals(RatioStudent.studentId))
                    {
                        SetStudent(studentId2, 2);
                    }
                }
            }
        }

        /// <summary>
        /// 设置选择学生
        /// </summary>
        /// <param name="studentId"></param>
        /// <param name="index"></param>
        private void SetStudent(string studentId, int index)
        {
            // Looks up the id across all groups; an id that is not found leaves both slots
            // unchanged. IsChoice is set before the slot assignment, and that setter then marks
            // EverCompared and may post the server update.
            var student = GetStudentList().FirstOrDefault(o => o.studentId.Equals(studentId));
            if (student != null)
            {
                student.IsChoice = true;
                if (index == 1)
                {
                    SelStudent = student;
                }
                else
                {
                    RatioStudent = student;
                }
            }
        }

        private ICommand _switchPictureCommand;
        public ICommand SwitchPictureCommand
        {
            get
            {
                return _switchPictureCommand ?? (_switchPictureCommand = new RelayCommand<TaskFileInfo>(SwitchPictureCommandExecute));
            }
        }

        /// <summary>
        /// Switching pictures remembers the publish id for this class. RefreshPictureResult later
        /// sends that id as putId.
        /// </summary>
        private void SwitchPictureCommandExecute(TaskFileInfo taskFileInfo)
        {
            if (taskFileInfo == null)
            {
                return;
            }
            // The picture's class entry is matched against the connected class id. With no match,
            // _resourcePublishId is cleared and both students' snapshots are left as they were.
            var resourceClass = taskFileInfo.ClassList.FirstOrDefault(o => o.classId == ContextService.AddInDataCtx.VncInfo.classId);
            if (resourceClass == null)
            {
                _resourcePublishId = "";
                return;
            }
            _resourcePublishId = resourceClass.publishId;
            // For each student of the pair whose contentAnswerList is not empty, the answer whose
            // putId equals the new publishId supplies the snapshot and, through GetStatus, the
            // status. For SelStudent, both a missing answer and one that is not an image take the
            // fallback: snapshot cleared and GetStatus("1","1",null), which gives "2".
            if (SelStudent != null && SelStudent.contentAnswerList.IsNotEmpty())
            {
                var temAnswerInfo = SelStudent.contentAnswerList.FirstOrDefault(o => o.putId == resourceClass.publishId);
                if (temAnswerInfo != null && temAnswerInfo.userAnswer.IsImage())
                {
                    if (temAnswerInfo.userAnswer.IsImage())
                    {
                        SelStudent.SnapShotUrl = temAnswerInfo.userAnswer;
                    }
                    else
                    {
                        SelStudent.SnapShotUrl = "";
                    }
                    SelStudent.status = GetStatus(temAnswerInfo.isParticipate, temAnswerInfo.status, temAnswerInfo.submitStatus);
                }
                else
                {
                    SelStudent.SnapShotUrl = "";
                    SelStudent.status = GetStatus("1", "1", null);
                }
            }
            if (RatioStudent != null && RatioStudent.contentAnswerList.IsNotEmpty())
            {
                var temAnswerInfo = RatioStudent.contentAnswerList.FirstOrDefault(o => o.putId == resourceClass.publishId);
                // For RatioStudent, any matching answer keeps its computed status; a non-image
                // answer only clears the snapshot. The status-"2" fallback applies only when no
                // answer matches.
                if (temAnswerInfo != null)
                {
                    if (temAnswerInfo.userAnswer.IsImage())
                    {
                        RatioStudent.SnapShotUrl = temAnswerInfo.userAnswer;
                    }
                    else
                    {
                        RatioStudent.SnapShotUrl = "";
                    }
                    RatioStudent.status = GetStatus(temAnswerInfo.isParticipate, temAnswerInfo.status, temAnswerInfo.submitStatus);
                }
                else
                {
                    RatioStudent.SnapShotUrl = "";
                    RatioStudent.status = GetStatus("1", "1", null);
                }
            }
        }

        /// <summary>
        /// 更新是否对比过标识
        /// </summary>
        private void UpdateEverComparedStatus(TaskResultModel student)
        {
            // Reports only students whose everCompared is exactly "0" and whose status is "3". The
            // list carries the student id for types "3" and "20" and the TaskResultId for "16";
            // any other type sends nothing.
            if (student.everCompared == null || !student.everCompared.Equals("0") || !student.status.Equals("3"))
            {
                return;
            }
            var studentList = new List<string>();
            if (TaskType.Equals("3"))
            {
                studentList.Add(student.studentId);
                PictureRatio(studentList);
            }
            else if (TaskType.Equals("16"))
            {
                studentList.Add(student.TaskResultId);
                PrepareLessonRatio(studentList);
            }
            else if (TaskType.Equals("20"))
            {
                studentList.Add(student.studentId);
                MindMapRatio(studentList);
            }
        }

        private void PictureRatio(List<string> studentList)
        {
            // Returns unless the record is a TeachChildTaskInfo. The lazy default of
            // RatioCourseRecord is one, so this passes even before SetResourceInfo supplies a
            // record. The response is received but not inspected, so a failed call leaves only the
            // local flag set.
            var recordInfo = RatioCourseRecord as TeachChildTaskInfo;
            if (recordInfo == null)
            {
                return;
            }
            var req = new UpdateContentPutResultComparedReq
            {
                answerType = "1", //1表示普通图片回答题，2表示双评图片回答题
                type = "1", //任务类型，1:课堂分析类任务；2课后分析类任务
                everCompared = "1",
                studentIdList = studentList,
                messageId = recordInfo.TaskId
            };
            UpdateContentPutResultComparedResp resp;
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<UpdateContentPutResultComparedReq, UpdateContentPutResultComparedResp>().
                GetJsonData(req, out resp, true);
        }
        private void PrepareLessonRatio(List<string> studentList)
        {
            // Requires a ResultTask record, which supplies publishId and taskId; classId comes
            // from the connected class. The list holds result ids rather than student ids.
            var recordInfo = RatioCourseRecord as ResultTask;
            if (recordInfo == null)
            {
                return;
            }
            var req = new UpdatePrepareLessonComparedReq
            {
                classId = ContextService.AddInDataCtx.VncInfo.classId,
                publishId = recordInfo.PutId,
                everCompared = "1",
                taskId = recordInfo.taskId,
                resultIdList = studentList
            };
            UpdatePrepareLessonComparedResp resp;
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<UpdatePrepareLessonComparedReq, UpdatePrepareLessonComparedResp>().
                GetJsonData(req, out resp, true);
        }
        private void MindMapRatio(List<string> studentList)
        {
            // Requires a GetMindMapDetailResp record, whose pushId is sent as putId.
            var recordInfo = RatioCourseRecord as GetMindMapDetailResp;
            if (recordInfo == null)
            {
                return;
            }
            var req = new UpdateMindMapResultComparedReq
            {
                studentIdList = studentList,
                everCompared = "1",
                putId = recordInfo.pushId,
            };
            UpdateMindMapResultComparedResp resp;
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<UpdateMindMapResultComparedReq, UpdateMindMapResultComparedResp>().
                GetJsonData(req, out resp, true);
        }

        /// <summary>
        /// Filled from the parameters in SetResourceInfo. It is used as the prepareLessonId search
        /// value in RefreshPrepareLessonResult.
        /// </summary>
        public string ResourceId;
        #region 数据更新方法

        /// <summary>
        /// 更新学生答题
        /// </summary>
        private void RefushStudentAnswer()
        {
            // Types other than "16", "20" and "3" refresh nothing. Each refresh method also
            // requires the matching RatioCourseRecord type before it sends a request.
            if (TaskType.Equals("16"))
            {
                RefreshPrepareLessonResult();
            }
            else if (TaskType.Equals("20"))
            {
                RefreshMindMapResult();
            }
            else if (TaskType.Equals("3"))
            {
                RefreshPictureResult();
            }
        }

        /// <summary>
        /// 刷新组图片的答题结果
        /// </summary>
        private void RefreshPictureResult()
        {
            // Runs only with a TeachChildTaskInfo record. The response is applied only when
            // GetJsonData returns true.
            if (!(RatioCourseRecord is TeachChildTaskInfo))
            {
                return;
            }
            var req = new GetContentPutAnswerReq
            {
                putId = _resourcePublishId
            };
            GetContentPutAnswerResp resp;
            string msg;
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetContentPutAnswerReq, GetContentPutAnswerResp>().
                GetJsonData(req, out resp, out msg))
            {
                SearchStudentAnswerCallBack(resp);
            }
        }

        /// <summary>
        /// 回调刷新学生提交状态
        /// </summary>
        /// <param name="objResp"></param>
        private void SearchStudentAnswerCallBack(GetContentPutAnswerResp objResp)
        {
            try
            {
                // Group answers take precedence. When contentPutGroupList has entries, each group
                // is matched to GroupList by groupId, unmatched groups are skipped, and
                // contentPutClassList is ignored. A snapshot is replaced only when the computed
                // status is "3"; lower statuses keep the old snapshot while their status is still
                // overwritten.
                if (objResp.contentPutGroupList != null && objResp.contentPutGroupList.Count > 0)
                {
                    DispatcherInvoke(() =>
                    {
                        foreach (var group in objResp.contentPutGroupList)
                        {
                            var item = GroupList.FirstOrDefault(o => o.groupId == group.groupId);
                            if (item == null)
                            {
                                continue;
                            }
                            foreach (var student in group.studentAnswerList)
                            {
                                var mode = item.studentList.FirstOrDefault(o => o.studentId.Equals(student.studentId));
                                string status = GetStatus(student.isParticipate, student.status, student.SubmitStatus);
                                if (mode != null)
                                {
                                    mode.status = status;
                                    if (status.Equals("3"))
                                        mode.SnapShotUrl = student.UserAnswer;
                                }
                            }
                        }
                    });
                }
                else if (objResp.contentPutClassList != null && objResp.contentPutClassList.Count > 0)
                {
                    DispatcherInvoke(() =>
                    {
                        foreach (var student in objResp.contentPutClassList)
                        {
                            // Class-level answers are matched only against the first group's
                            // students, so students in later groups keep their old status.
                            var mode = GroupList[0].studentList.FirstOrDefault(o => o.studentId.Equals(student.studentId));
                            string status = GetStatus(student.isParticipate, student.status, student.SubmitStatus);
                            if (mode != null)
                            {
                                mode.status = status;
                                if (status.Equals("3"))
                                    mode.SnapShotUrl = student.UserAnswer;
                            }
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Application, ex.Message, "对比讲解方法SearchStudentAnswerCallBask异常");
            }
        }

        /// <summary>
        /// 刷新备课任务结果
        /// </summary>
        private void RefreshPrepareLessonResult()
        {
            var taskInfo = RatioCourseRecord as ResultTask;
            if (taskInfo == null)
            {
                return;
            }
            string msg;
            // The results are filtered by four EQUAL conditions and ordered by support: taskType,
            // ResourceId as prepareLessonId, the connected class, and the record's PutId. Only the
            // returned task whose taskId matches the record is applied.
            var req = new PrepareLessonResultListReq
            {
                orderBySupport = "support",
                searchConditionList = new List<SearchCondition>
                {
                    new SearchCondition
                    {
                        key = "taskType",
                        @operator = "EQUAL",
                        value = "1"
                    },
                    new SearchCondition
                    {
                        key = "prepareLessonId",
                        @operator = "EQUAL",
                        value = ResourceId
                    },
                    new SearchCondition
                    {
                        key = "classId",
                        @operator = "EQUAL",
                        value = ContextService.AddInDataCtx.VncInfo.classId
                    },
                    new SearchCondition
                    {
                        key = "publishId",
                        @operator = "EQUAL",
                        value = taskInfo.PutId
                    }
                }
            };
            PrepareLessonResultListResp resp;
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<PrepareLessonResultListReq, PrepareLessonResultListResp>().
                GetJsonData(req, out resp, out msg))
            {
                var currenttaskInfo = resp.taskList.FirstOrDefault(o => o.taskId.Equals(taskInfo.taskId));
                if (currenttaskInfo != null)
                {
                    foreach (var groupInfo in currenttaskInfo.taskGroupList)
                    {
                        foreach (var student in groupInfo.studentList)
                        {
                            var stu = GetStudentInfo(student.studentId);
                            if (stu != null)
                            {
                                // A student is rewritten only when one of the five fields differs.
                                // ResultContent is converted with CharsToSignEx when it is
                                // present; a null resultContent keeps the old text while status,
                                // snapshot, pictures and isTop still update.
                                if (student.status != stu.status
                                    || stu.ResultContent != student.taskResult.resultContent
                                    || stu.SnapShotUrl != student.taskResult.snapShotUrl
                                    || stu.resultPicList != student.taskResult.resultPicList
                                    || stu.isTop != student.taskResult.isTop)
                                {
                                    stu.status = student.status;
                                    if (student.taskResult.resultContent != null)
                                    {
                                        stu.ResultContent = student.taskResult.resultContent.CharsToSignEx();
                                    }
                                    stu.SnapShotUrl = student.taskResult.snapShotUrl;
                                    stu.resultPicList = student.taskResult.resultPicList;
                                    stu.isTop = student.taskResult.isTop;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 刷新思维导图结果
        /// </summary>
        private void RefreshMindMapResult()
        {
            var taskInfo = RatioCourseRecord as GetMindMapDetailResp;
            if (taskInfo == null)
            {
                return;
            }
            // Every student id from all groups is sent together with the record's pushId. Results
            // are then matched back to students by createUserId.
            var students = GroupList.SelectMany(group => group.studentList, (group, student) => student.studentId).ToList();
            var req = new GetPushMindMapResultListReq
            {
                searchConditionList = new List<SearchCondition>
                {
                    new SearchCondition
                    {
                        key = "pushId",
                        @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.Equal),
                        value = taskInfo.pushId
                    }
                },
                studentIdList = students
            };
            GetPushMindMapResultListResp resp;
            string msg;
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetPushMindMapResultListReq, GetPushMindMapResultListResp>().
                GetJsonData(req, out resp, out msg))
            {
                foreach (var group in GroupList)
                {
                    foreach (var student in group.studentList)
                    {
                        var stu = resp.pushResultList.FirstOrDefault(o => o.createUserId.Equals(student.studentId));
                        if (stu != null)
                        {
                            // Any difference in file path, snapshot path or result id marks the
                            // student "3" and copies all three values. Students without a result
                            // are left as they were, so this method never lowers a status.
                            if (stu.resultFilePath != student.ZipmmUrl || stu.snapshotPath != student.SnapShotUrl ||
                                stu.pushResultId != student.TaskResultId)
                            {
                                student.status = "3";
                                student.ZipmmUrl = stu.resultFilePath;
                                student.SnapShotUrl = stu.snapshotPath;
                                student.TaskResultId = stu.pushResultId;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取学生答题状态
        /// </summary>
        /// <param name="isPartIn"></param>
        /// <param name="isReceive"></param>
        /// <param name="isAnswer"></param>
        /// <returns></returns>
        private string GetStatus(string isPartIn, string isReceive, string isAnswer)
        {
            // Returns the first stage that is missing. A null or "0" isPartIn gives "0", then a
            // missing isReceive gives "1", then a missing isAnswer gives "2", and "3" only when
            // all three are set. Any non-null value other than "0" counts as set. Example:
            // ("1","1",null) gives "2", and ("0","1","1") gives "0".
            if (isPartIn == null || isPartIn.Equals("0"))
            {
                return "0";
            }
            if (isReceive == null || isReceive.Equals("0"))
            {
                return "1";
            }
            if (isAnswer == null || isAnswer.Equals("0"))
            {
                return "2";
            }
            return "3";
        }

        private TaskResultModel GetStudentInfo(string studentId)
        {
            // Returns the first student with that id in group order, or null when there is none. A
            // student listed in two groups is found only in the first.
            return GroupList.Select(groupInfo =>
                groupInfo.studentList.FirstOrDefault(o => o.studentId.Equals(studentId)))
                .FirstOrDefault(student => student != null);
        }

        private List<TaskResultModel> GetStudentList()
        {
            // Builds a new list on each call, but the elements are the same student objects held
            // in GroupList, so changes made through them reach the bound view models.
            return GroupList.SelectMany(group => group.studentList).ToList();
        }
        /// <summary>
        /// Starts true. In this class it is only read and cleared by RandomChoiceStudent for type
        /// "20".
        /// </summary>
        public bool IsCanSearch = true;
        #endregion

        private ICommand _closeWinCommand;

        public ICommand CloseWinCommand
        {
            get
            {
                return _closeWinCommand ?? (_closeWinCommand = new RelayCommand(() =>
                 {
                     // CloseAction is cleared first, so later GetStudent calls find it null and
                     // skip it. A null TaskType returns before CurrentResourceInfo.Close, and the
                     // resource stays open.
                     CloseAction = null;
                     if (TaskType == null)
                     {
                         return;
                     }
                     switch (TaskType)
                     {
                         // Only type "20" reports the final pair. The SelStudent and RatioStudent
                         // ids, empty when a slot is unset, go out with the record's pushId as
                         // MSG_MindMapChoiceStuCallBack. Without a GetMindMapDetailResp record it
                         // returns before closing.
                         case "20":
                             {
                                 var req = RatioCourseRecord as GetMindMapDetailResp;
                                 if (req == null)
                                 {
                                     return;
                                 }
                                 var messanger = CoreFactory.GetInstance().GetMessangerService();
                                 var selectResult = new ChoiceStudentModel
                                 {
                                     SelStudentID = SelStudent != null ? SelStudent.studentId : "",
                                     RatioStudentID = RatioStudent != null ? RatioStudent.studentId : "",
                                     PutID = req.pushId
                                 };
                                 messanger.GetMessanger().NotifyColleagues(PushMsg.MSG_MindMapChoiceStuCallBack, selectResult);
                             }
                             break;
                     }
                     
                     CurrentResourceInfo.Close();
                 }));
            }
        }

        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            CurrentResourceInfo = resourceInfo;
            // Apart from storing resourceInfo, nothing happens unless AddInfo.Reserve is a
            // ResultRatioParametersModel.
            var viewInfo = resourceInfo.AddInfo.Reserve as ResultRatioParametersModel;
            if (viewInfo != null)
            {
                // The order matters here. RatioCourseRecord and TaskType must be set before
                // GroupList, because the GroupList setter fills SelStudent and RatioStudent, and
                // their setters read TaskType and the record to post the compared update.
                RatioCourseRecord = viewInfo.TaskInfo;
                TaskType = viewInfo.TaskType;
                GroupList = viewInfo.GroupList;
                ResourceId = viewInfo.ResourceId;
                TitleText = viewInfo.ControlTitle;

                // After loading, one usage record of type ShowResultForCompare is submitted with
                // the resource id and a resource type mapped from TaskType.
                IRecordCommonService recordCommonService =
                    BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
                SubmitUseRecordCommonReq req =
                    recordCommonService.GetReq(RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon.
                    RecordCommonType.ShowResultForCompare);
                // Only the first entry of useRecordList is filled, so the request from GetReq must
                // already hold at least one entry.
                req.useRecordList[0].resourceId = viewInfo.ResourceId;
                string restype = string.Empty;
                // TaskType values outside the listed cases leave restype as string.Empty. Types
                // "3" and "24" map to the same value.
                switch (TaskType)
                {
                    case "2":

                        restype = "3"; break;
                    case "3":

                        restype = "5";
                        break;
                    case "16":
                        restype = "8";
                        break;
                    case "20":
                        restype = "15";
                        break;
                    case "24":
                        restype = "5"; break;
                    case "90":
                        restype = "12";
                        break;


                }
                req.useRecordList[0].resourceType = restype;

                recordCommonService.SubmitRecordCommon(RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon.RecordCommonType.ShowResultForCompare, req);
            }
        }

        /// <summary>
        /// Returns false unconditionally, so this part reports no download step.
        /// </summary>
        public bool IsNeedDownload()
        {
            return false;
        }
    }
}
