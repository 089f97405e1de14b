/*
 * Shows the evaluation rank list for either one group or a chosen set of students, and sends plus
 * or minus evaluations for one student or for all of them. Each Init overload stores one source in
 * _data or _studentsList, clears the other, and calls GetDataList; GetDataList builds its request
 * from whichever source is set. Submitting an evaluation calls the batch evaluate service, and on
 * success calls GetDataList(false), which merges new ranks and counts into the existing rows
 * instead of rebuilding the list. Service callbacks update the bound properties through the
 * dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Evaluate.BatchSubmitEvaluate;
using RalmeNix.JsonModel.Evaluate.GetEvaluateRankList;
using RalmeNix.JsonModel.Schoolbag.GetStudentStatus;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Evaluate;
using GetEvaluateRankList = RalmeNix.JsonModel.Evaluate.GetEvaluateRankList;
using System.Windows.Controls;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.TeacherCenter.ViewModel.ToolImpls
{
    public class StudentCommentDetailViewModel : ViewModelBase
    {
        #region 属性

        /// <summary>
        /// Starts collapsed and is set visible only when fetching the rank list fails; each Init
        /// collapses it again.
        /// </summary>
        private Visibility _noStudentDataVisibility = Visibility.Collapsed;

        public Visibility NoStudentDataVisibility
        {
            get { return _noStudentDataVisibility; }
            set
            {
                // An unchanged value returns early, so no PropertyChanged event is raised.
                if (Equals(_noStudentDataVisibility, value))
                {
                    return;
                }
                _noStudentDataVisibility = value;
                RaisePropertyChanged("NoStudentDataVisibility");
            }
        }

        private Visibility _studentCommentButtonVisibility = Visibility.Collapsed;

        public Visibility StudentCommentButtonVisibility
        {
            get { return _studentCommentButtonVisibility; }
            set
            {
                if (Equals(_studentCommentButtonVisibility, value))
                {
                    return;
                }
                _studentCommentButtonVisibility = value;
                RaisePropertyChanged("StudentCommentButtonVisibility");
            }
        }

        private ObservableCollection<StudentEvaluate> _studentEvaluateRankList;
        public ObservableCollection<StudentEvaluate> StudentEvaluateRankList
        {
            get { return _studentEvaluateRankList ?? (_studentEvaluateRankList = new ObservableCollection<StudentEvaluate>()); }
            set
            {
                if (Equals(_studentEvaluateRankList, value))
                {
                    return;
                }
                _studentEvaluateRankList = value;
                RaisePropertyChanged("StudentEvaluateRankList");
            }
        }

        /// <summary>
        /// Exactly one of _data and _studentsList is non-null after an Init; GetDataList and
        /// SubmitEvaluate use it to choose a group request or a student request.
        /// </summary>
        private GroupEvaluate _data;
        private List<StudentStatus> _studentsList;

        private string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        #endregion 属性

        #region 公共方法

        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="data"></param>
        public void Init(GetEvaluateRankList.GroupEvaluate data)
        {
            // The title is the group name followed by the student count and the localized people
            // label in parentheses, for example "A (5" + label + ")" for group A with 5 students.
            Title = string.Format("{0} ({1}" + LanguageFactory.LanguageKeys.GlobalLanguage_People + ")", data.groupName, data.stuNum);
            StudentCommentButtonVisibility = Visibility.Collapsed;
            NoStudentDataVisibility = Visibility.Collapsed;
            _studentsList = null;
            _data = data;
            GetDataList();
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="studentsList"></param>
        public void Init(IEnumerable<StudentStatus> studentsList)
        {
            var stuList = studentsList.ToList();
            // An empty list returns before any state changes, so the title, the source and the
            // rows from the previous Init stay as they were.
            if (stuList.Count <= 0)
            {
                return;
            }
            Title = LanguageFactory.GetStringByKey("TeacherCenter_Evaluation");
            StudentCommentButtonVisibility = Visibility.Collapsed;
            NoStudentDataVisibility = Visibility.Collapsed;
            _studentsList = stuList;
            _data = null;
            GetDataList();
        }

        /// <summary>
        /// 获取数据列表
        /// </summary>
        public void GetDataList(bool bClear = true)
        {
            if (bClear)
            {
                // Clearing happens at once, before the request, so the list stays empty until the
                // callback adds the fetched rows.
                StudentEvaluateRankList.Clear();
            }

            var req = new GetEvaluateRankListReq(); 
            if (_data != null)
            {
                // In group mode the request carries the group id and no student ids; in student
                // mode it carries the ids of the chosen students and no group id.
                req.type = "";
                req.groupId = _data.groupId;
                req.classId = TeacherCenterBootstrapper.TeacherContext.VncInfo.classId;
                req.scheduleId = TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.scheduleId;
                req.teacherId = TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.userAccount;
            }
            else if (_studentsList != null && _studentsList.Count > 0)
            {
                req.type = "";
                var sid = _studentsList.Select(stu => stu.userId).ToList();
                req.studentsIds = sid;
                req.classId = TeacherCenterBootstrapper.TeacherContext.VncInfo.classId;
                req.scheduleId = TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.scheduleId;
                req.teacherId = TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.userAccount;
            }

            BusinessLaunchCommonFactory
                .GetInstance()
                .GetJsonDataService<GetEvaluateRankListReq, GetEvaluateRankListRsp>()
                .GetJsonData(req, (b, rsp, arg3) =>
                {
                    // The call counts as a success only if it completed, returned a response, and
                    // the server code is 200 or 0.
                    if (!b || rsp == null || rsp.serverResult.resultCode != 200 && rsp.serverResult.resultCode != 0)
                    {
                        // Either message part may be empty, depending on whether a response or an
                        // exception is present.
                        Log.Write(Log.LogType.Error, rsp != null ? rsp.serverResult.resultMessage : "", arg3 != null ? arg3.Message : "");
                        DispatcherInvoke(() =>
                        {
                            NoStudentDataVisibility = Visibility.Visible;
                        });
                        return;
                    }

                    DispatcherUtils.Invoke(() =>
                    {
                        if (bClear)
                        {
                            // A full reload orders the rows by student name, not by rank.
                            var recordListTmp = rsp.studentList.OrderBy(o => o.studentName);
                            StudentEvaluateRankList.AddRange(recordListTmp);
                        }
                        else
                        {
                            // In merge mode, students are matched by studentId; existing row
                            // objects keep their place and get new rank and counts, and unknown
                            // students are added at the end.
                            foreach (var stu in rsp.studentList)
                            {
                                var dataTmp = StudentEvaluateRankList.FirstOrDefault(s2 => s2.studentId == stu.studentId);
                                if (dataTmp == null)
                                {
                                    StudentEvaluateRankList.Add(stu);
                                }
                                else
                                {
                                    dataTmp.rank = stu.rank;
                                    dataTmp.plusNum = stu.plusNum;
                                    dataTmp.minusNum = stu.minusNum;
                                    dataTmp.evaluateNum = stu.evaluateNum;
                                }
                            }
                        }

                        // The buttons are shown only when more than one student is listed; with
                        // one or zero rows they stay collapsed.
                        if (StudentEvaluateRankList.Count <= 1)
                        {
                            StudentCommentButtonVisibility = Visibility.Collapsed;
                        }
                        else
                        {
                            StudentCommentButtonVisibility = Visibility.Visible;
                        }
                    });

                }) ;
        }

        #endregion 公共方法

        private ICommand _minusCommentAllCommand;
        public ICommand MinusCommentAllCommand
        {
            // Each command is created once on first access and cached; the per-student commands
            // take the row's StudentEvaluate as their parameter.
            get { return _minusCommentAllCommand ?? (_minusCommentAllCommand = new RelayCommand(MinusCommentAllCommand_OnExecute)); }
        }

        private void MinusCommentAllCommand_OnExecute()
        {
            // 批量点评
            SubmitEvaluate(null, false);
        }

        private ICommand _minusCommentCommand;
        public ICommand MinusCommentCommand
        {
            get { return _minusCommentCommand ?? (_minusCommentCommand = new RelayCommand<StudentEvaluate>(MinusCommentCommand_OnExecute)); }
        }

        private void MinusCommentCommand_OnExecute(StudentEvaluate studentEvaluate)
        {
            //单个点评，
            SubmitEvaluate(studentEvaluate, false);
        }

        private ICommand _addCommentAllCommand;
        public ICommand AddCommentAllCommand
        {
            get { return _addCommentAllCommand ?? (_addCommentAllCommand = new RelayCommand(AddCommentAllCommand_OnExecute)); }
        }

        private void AddCommentAllCommand_OnExecute()
        {
            // 批量点评
            SubmitEvaluate(null, true);
        }

        private ICommand _addCommentCommand;
        public ICommand AddCommentCommand
        {
            get { return _addCommentCommand ?? (_addCommentCommand = new RelayCommand<StudentEvaluate>(AddCommentCommand_OnExecute)); }
        }

        private void AddCommentCommand_OnExecute(StudentEvaluate studentEvaluate)
        {
            //单个点评，
            SubmitEvaluate(studentEvaluate, true);
        }

        private void SubmitEvaluate(StudentEvaluate studentEvaluate, bool bAdd)
        {
            // evaluateResult is "1" for a plus and "0" for a minus. type starts as "1" and becomes
            // "2" only for a whole-group batch.
            var req = new BatchSubmitEvaluateReq()
            {
                type = "1",
                evaluateId = "",
                isAskEvaluate = "0",
                evaluateResult = bAdd ? "1" : "0",
                classId = TeacherCenterBootstrapper.TeacherContext.VncInfo.classId,
                scheduleId = TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.scheduleId,
                teacherId = TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.userAccount
            };

            if (studentEvaluate == null)
            {
                // 批量点评
                if (_data != null)
                {
                    // A group batch sends only the group id; the records to evaluate are not
                    // listed.
                    req.type = "2";
                    req.groupId = _data.groupId;
                }
                else
                {
                    // Without a group, the batch sends one record for each row currently listed,
                    // each holding only the studentId.
                    var liStuTmp = StudentEvaluateRankList.Select(stu => new StudentEvaluate(){ studentId = stu.studentId });
                    req.evaluateRecordList = liStuTmp.ToList();
                }
            }
            else
            {
                // A single evaluation sends one record that holds only the chosen student's id.
                req.type = "1";
                req.evaluateRecordList = new List<StudentEvaluate>();
                req.evaluateRecordList.Add(new StudentEvaluate()
                {
                    studentId = studentEvaluate.studentId
                });
            }

            BusinessLaunchCommonFactory
                .GetInstance()
                .GetJsonDataService<BatchSubmitEvaluateReq, BatchSubmitEvaluateRsp>()
                .GetJsonData(req, (b, rsp, arg3) =>
                {
                    // A failure is reported. A success merges the new ranks and counts into the
                    // listed rows in place.
                    if (!b || rsp == null || (rsp.serverResult.resultCode != 0 && rsp.serverResult.resultCode != 200))
                    {
                        // The failure text appends the server's result message when there is a
                        // response, otherwise the exception's message.
                        BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TeacherCenter_EvaluationFailed") + (rsp != null ? rsp.serverResult.resultMessage : arg3.Message), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, UIResources.Enums.ShowModes.ShowInApplication);
                        return;
                    }
                    // Passing false keeps the rows and updates their counts in place, instead of
                    // clearing and refetching the list.
                    GetDataList(false);
                });
        }
    }
}
