/*
 * A WPF view model for the classroom evaluation panel, where a teacher awards plus or minus points
 * to the whole class, single students or groups, and approves or clears points that students ask
 * for. Two one-shot System.Timers timers drive the polling. The rank timer re-arms itself after
 * each rank-list reply while the panel is visible. The ask timer re-arms after every ask-list
 * reply until Dispose. Each server reply is applied on the UI thread through DispatcherUtils.
 * Rebuilds replace the bound collections, while incremental updates patch existing items in place.
 * Submissions go through the shared JSON data service, and on success the local counters are
 * raised so the view updates before the next poll.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using AddinService.Enum;
using AddinService.Enum.Business;
using AddinService.Message;
using AddinService.Model;
using AddinService.Model.Xmpp;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel;
using RalmeNix.JsonModel.Evaluate;
using RalmeNix.JsonModel.Evaluate.BatchSubmitEvaluate;
using RalmeNix.JsonModel.Evaluate.GetAskEvaluateList;
using RalmeNix.JsonModel.Evaluate.GetEvaluateRankList;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TeacherCenter.Helper;
using RalmeNix.TeacherCenter.Models;
using RalmeNix.UIResources.Enums;
using RalmeNix.Utils;
using RalmeNix.Utils.AutoNum;
using MelroRex.LaunchUtils;

namespace RalmeNix.TeacherCenter.ViewModel.ToolImpls
{
    public class StudentCommentViewModel : ViewModelBase
    {
        private double _fullWidth;

        public double FullWidth
        {
            get
            {
                return _fullWidth;
            }

            set
            {
                _fullWidth = value;
                RaisePropertyChanged("FullWidth");
            }
        }

        private double _fullHeight;

        public double FullHeight
        {
            get
            {
                return _fullHeight;
            }

            set
            {
                _fullHeight = value;
                RaisePropertyChanged("FullHeight");
            }
        }

        private Visibility _isVisable = Visibility.Collapsed;

        public Visibility IsVisable
        {
            get
            {
                return _isVisable;
            }

            set
            {
                if (Equals(_isVisable, value))
                {
                    return;
                }

                _isVisable = value;
                RaisePropertyChanged("IsVisable");

                // Each change of visibility stops the rank polling. Polling resumes only when the
                // panel becomes visible. The timer is one-shot, so a Start here triggers a single
                // GetRankList, and that request re-arms the timer from its own callback.
                _refreshRankListTimer.Stop();
                if (_isVisable == Visibility.Visible)
                {
                    _refreshRankListTimer.Start();
                }
            }
        }

        /// <summary>
        /// Set by InitData and read by GetRankList, the rank callback and ReflushCommentData. It
        /// decides whether the group lists or the student lists are requested, cleared and updated.
        /// </summary>
        private bool _isGroup;

        /// <summary>
        /// Picks the honor image by the current UI language: the en_US language gets one image and
        /// every other language gets the other.
        /// </summary>
        public string HonorPath
        {
            get
            {
                if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() ==
                    LanguageType.en_US)
                {
                    return
                        "pack://application:,,,/RalmeNix.TeacherCenter;component/Themes/Images/honor_en.png";
                }
                return "pack://application:,,,/RalmeNix.TeacherCenter;component/Themes/Images/honor_cn.png";
            }
        }

        private Visibility _noGroupRankDataVisibility = Visibility.Collapsed;

        public Visibility NoGroupRankDataVisibility
        {
            get
            {
                return _noGroupRankDataVisibility;
            }

            set
            {
                if (Equals(_noGroupRankDataVisibility, value))
                {
                    return;
                }

                _noGroupRankDataVisibility = value;
                RaisePropertyChanged("NoGroupRankDataVisibility");
            }
        }

        private ObservableCollection<GroupEvaluate> _groupEvaluateRankList;

        /// <summary>
        /// The display list, in the order the view shows it. SetGroupList appends to it and patches
        /// its items in place, and its sort tie-break uses the current positions in this list.
        /// </summary>
        public ObservableCollection<GroupEvaluate> GroupEvaluateRankList
        {
            get
            {
                return _groupEvaluateRankList ?? (_groupEvaluateRankList = new ObservableCollection<GroupEvaluate>());
            }

            set
            {
                if (Equals(_groupEvaluateRankList, value))
                {
                    return;
                }

                _groupEvaluateRankList = value;
                RaisePropertyChanged("GroupEvaluateRankList");
            }
        }

        private ObservableCollection<GroupEvaluate> _groupEvaluateRankSortList;

        /// <summary>
        /// The ranked copy of the groups, built by SetGroupList. It holds the same GroupEvaluate
        /// objects as GroupEvaluateRankList, reordered and with rank rewritten from 1 upward.
        /// </summary>
        public ObservableCollection<GroupEvaluate> GroupEvaluateRankSortList
        {
            get
            {
                return _groupEvaluateRankSortList ??
                       (_groupEvaluateRankSortList = new ObservableCollection<GroupEvaluate>());
            }

            set
            {
                if (Equals(_groupEvaluateRankSortList, value))
                {
                    return;
                }

                _groupEvaluateRankSortList = value;
                RaisePropertyChanged("GroupEvaluateRankSortList");
            }
        }

        private Visibility _noStudentRankDataVisibility = Visibility.Collapsed;

        public Visibility NoStudentRankDataVisibility
        {
            get
            {
                return _noStudentRankDataVisibility;
            }

            set
            {
                if (Equals(_noStudentRankDataVisibility, value))
                {
                    return;
                }

                _noStudentRankDataVisibility = value;
                RaisePropertyChanged("NoStudentRankDataVisibility");
            }
        }

        private ObservableCollection<StudentEvaluate> _studentEvaluateRankList;

        /// <summary>
        /// The student display list: a synthetic whole-class row at index 0, followed by the
        /// students in FirstCharComparer order. It is rebuilt on refresh and patched in place on
        /// polls.
        /// </summary>
        public ObservableCollection<StudentEvaluate> StudentEvaluateRankList
        {
            get
            {
                return _studentEvaluateRankList ??
                       (_studentEvaluateRankList = new ObservableCollection<StudentEvaluate>());
            }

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

        private ObservableCollection<StudentEvaluate> _studentEvaluateRankSortList;

        /// <summary>
        /// The ranked student list, built from the objects in the rank response, not from the
        /// display items. Its rank strings are the positions 1..n after sorting.
        /// </summary>
        public ObservableCollection<StudentEvaluate> StudentEvaluateRankSortList
        {
            get
            {
                return _studentEvaluateRankSortList ??
                       (_studentEvaluateRankSortList = new ObservableCollection<StudentEvaluate>());
            }

            set
            {
                if (Equals(_studentEvaluateRankSortList, value))
                {
                    return;
                }

                _studentEvaluateRankSortList = value;
                RaisePropertyChanged("StudentEvaluateRankSortList");
            }
        }

        /// <summary>
        /// Read by SetAskNum. While it is true, NoAskInfo is cleared when the displayed ask list is
        /// empty but records are pending, so the window shows that new requests exist.
        /// </summary>
        public bool IsEvaluateInfoWindowShow;

        /// <summary>
        /// Must equal the length of FirstChars (27: '#' plus A to Z), because RefreshFirstCharState
        /// indexes FirstChars with indices up to this count.
        /// </summary>
        public const int FirstCharSetNum = 27;

        private ObservableCollection<FirstCharModel> _firstCharList;

        /// <summary>
        /// The index letters that at least one student's PinYin starts with, in '#', A..Z order.
        /// Rebuilt by RefreshFirstCharState.
        /// </summary>
        public ObservableCollection<FirstCharModel> FirstCharList
        {
            get
            {
                return _firstCharList ?? (_firstCharList = new ObservableCollection<FirstCharModel>());
            }

            set
            {
                if (Equals(_firstCharList, value))
                {
                    return;
                }

                _firstCharList = value;
                RaisePropertyChanged("FirstCharList");
            }
        }

        /// <summary>
        /// Starts true, so the ask view shows its empty state until the first ask-list reply says
        /// otherwise.
        /// </summary>
        private bool _noAskInfo = true;

        public bool NoAskInfo
        {
            get
            {
                return _noAskInfo;
            }

            set
            {
                if (Equals(_noAskInfo, value))
                {
                    return;
                }

                _noAskInfo = value;
                RaisePropertyChanged("NoAskInfo");
            }
        }

        private int _notShowAskNum;

        public int NotShowAskNum
        {
            get
            {
                return _notShowAskNum;
            }

            set
            {
                // The warning stays on while unshown asks exist or any ask is still displayed. For
                // example, a value of 0 with two displayed asks still gives true.
                bool bWarning = value > 0 || _studentAskEvaluateList.IsNotEmpty();

                // The warning is broadcast through the messenger on the UI dispatcher on every
                // assignment, even one that doesn't change the value. Callers such as
                // GetAskList(true) therefore refresh the toolbar flag by setting 0.
                DispatcherUtils.BeginInvoke(() =>
                {
                    var warningSetParam = new WarningSetParam {ToolBarButton = ToolBarButtons.Comment, IsWarning = bWarning};
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(TeachCenterBookMsg.MSG_WARNING_SETVALUE, warningSetParam);
                });

                // The equality check comes after the broadcast, so only the property-changed
                // notification is skipped for an unchanged value.
                if (Equals(_notShowAskNum, value))
                {
                    return;
                }

                _notShowAskNum = value;
                RaisePropertyChanged("NotShowAskNum");
            }
        }

        private ObservableCollection<StudentEvaluate> _studentAskEvaluateList;

        public ObservableCollection<StudentEvaluate> StudentAskEvaluateList
        {
            get
            {
                return _studentAskEvaluateList ??
                       (_studentAskEvaluateList = new ObservableCollection<StudentEvaluate>());
            }

            set
            {
                if (Equals(_studentAskEvaluateList, value))
                {
                    return;
                }

                _studentAskEvaluateList = value;
                RaisePropertyChanged("StudentAskEvaluateList");
            }
        }

        /// <summary>
        /// Ask records received from the server that aren't yet in StudentAskEvaluateList.
        /// SetAskNum fills it, and ShowAskData or a refreshing SetAskListData moves its records
        /// into the displayed list. NotShowAskNum mirrors its count.
        /// </summary>
        private readonly List<StudentEvaluate> _notShowList = new List<StudentEvaluate>();

        public StudentCommentViewModel()
        {
            // A one-shot 5 second timer. GetAskList restarts it after every reply, so asks are
            // polled about 5 seconds after each answer rather than at a fixed rate.
            _refreshAskListTimer = new Timer(5000) {AutoReset = false};
            _refreshAskListTimer.Elapsed += RefreshAskListTimerOnElapsed;

            // A one-shot 3 second timer. Its Elapsed handler is attached only in InitData, so the
            // rank list isn't polled before InitData has run.
            _refreshRankListTimer = new Timer(3000) {AutoReset = false};

            double sysDpiSize = ScreenUtils.SysDpiSize;

            // The panel size is fixed at 990 x 724 and divided by the system DPI factor. With a
            // factor of 1.25, for example, the size becomes 792 x 579.2.
            FullWidth = 990 / sysDpiSize;
            FullHeight = 724 / sysDpiSize;
        }

        public void InitData(bool isGroup = false)
        {
            _isGroup = isGroup;

            // Nothing is loaded or polled unless the teaching context is in PropTeach mode. The
            // timers stay idle in that case.
            if (TeacherCenterBootstrapper.TeacherContext.TeachModel != TeachModel.PropTeach)
            {
                return;
            }

            // Detaching before attaching keeps exactly one handler on the rank timer when InitData
            // is called again, for example when switching between group and student mode.
            _refreshRankListTimer.Elapsed -= RefreshRankListTimerOnElapsed;
            _refreshRankListTimer.Stop();
            _refreshRankListTimer.Elapsed += RefreshRankListTimerOnElapsed;

            // A full refresh clears the list for the current mode before requesting it.
            GetRankList(true);

            // The ask polling chain is started only once per instance. After that, it keeps itself
            // alive through the restart in GetAskList's callback.
            if (!_bAskRun)
            {
                _bAskRun = true;

                _refreshAskListTimer.Stop();
                GetAskList(true);
            }
        }

        /// <summary>
        /// Detaching the handlers before stopping the timers means that an Elapsed event already
        /// queued can no longer start a request.
        /// </summary>
        public override void Dispose()
        {
            if (_refreshAskListTimer != null)
            {
                _refreshAskListTimer.Elapsed -= RefreshAskListTimerOnElapsed;
                _refreshAskListTimer.Stop();
            }
            if (_refreshRankListTimer != null)
            {
                _refreshRankListTimer.Elapsed -= RefreshRankListTimerOnElapsed;
                _refreshRankListTimer.Stop();
            }
            base.Dispose();
        }

        /// <summary>
        /// Moves the pending asks collected in _notShowList to the top of the displayed list,
        /// skipping any whose recordId is already shown.
        /// </summary>
        public void ShowAskData()
        {
            List<StudentEvaluate> tempList = new List<StudentEvaluate>();

            foreach (var se in _notShowList)
            {
                var studentEvaluate = StudentAskEvaluateList.FirstOrDefault(o => o.recordId.Equals(se.recordId));
                if (studentEvaluate == null)
                {
                    tempList.Add(se);
                }
            }
            _notShowList.Clear();

            // Taking the last item and inserting it at index 0 each time keeps the original order.
            // For [a, b, c] the inserts are c, b, a, which gives [a, b, c, ...old items].
            while (tempList.Count > 0)
            {
                StudentEvaluate se = tempList.LastOrDefault();
                StudentAskEvaluateList.Insert(0, se);
                tempList.Remove(se);
            }

            // Setting 0 also rebroadcasts the toolbar warning, which stays on while asks remain
            // displayed.
            NotShowAskNum = 0;
            NoAskInfo = StudentAskEvaluateList.Count <= 0;
        }

        #region Implementation

        /// <summary>
        /// Index 0 is the '#' bucket for names that start with no letter. Indices 1 to 26 are A to
        /// Z, which matches FirstCharSetNum.
        /// </summary>
        public string FirstChars = "#ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        private ICommand _minusCommentCommand;

        public ICommand MinusCommentCommand
        {
            get
            {
                return _minusCommentCommand ??
                       (_minusCommentCommand = new RelayCommand<object>(MinusCommentCommand_OnExecute));
            }
        }

        /// <summary>
        /// The view passes either a student row or a group row. Objects of any other type are
        /// ignored.
        /// </summary>
        private void MinusCommentCommand_OnExecute(object evaluate)
        {
            if (evaluate is StudentEvaluate)
            {
                var studentEvaluate = evaluate as StudentEvaluate;

                // An empty studentId or "0" marks the whole-class row that SetStudentList inserts.
                // It is sent as a whole-class evaluation (null student, request type "4").
                if (string.IsNullOrEmpty(studentEvaluate.studentId) || "0" == studentEvaluate.studentId)
                {
                    SubmitEvaluateStudent(null, false);  
                }
                else
                {
                    SubmitEvaluateStudent(studentEvaluate, false);
                }
            }
            else if (evaluate is GroupEvaluate)
            {
                var groupEvaluate = evaluate as GroupEvaluate;
                SubmitEvaluatesGroup(groupEvaluate, false);
            }
        }

        #endregion

        #region Submit evaluate

        private ICommand _addCommentCommand;

        public ICommand AddCommentCommand
        {
            get
            {
                return _addCommentCommand ?? (_addCommentCommand = new RelayCommand<object>(AddCommentCommand_OnExecute));
            }
        }

        /// <summary>
        /// The same dispatch as MinusCommentCommand_OnExecute, but it submits a plus point.
        /// </summary>
        private void AddCommentCommand_OnExecute(object evaluate)
        {
            if (evaluate is StudentEvaluate)
            {
                var studentEvaluate = evaluate as StudentEvaluate;
                if (string.IsNullOrEmpty(studentEvaluate.studentId) || "0" == studentEvaluate.studentId)
                {
                    SubmitEvaluateStudent(null, true);    
                }
                else
                {
                    SubmitEvaluateStudent(studentEvaluate, true);
                }
            }
            else if (evaluate is GroupEvaluate)
            {
                var groupEvaluate = evaluate as GroupEvaluate;
                SubmitEvaluatesGroup(groupEvaluate, true);
            }
        }

        private ICommand _agreeCommand;

        public ICommand AgreeCommand
        {
            get
            {
                return _agreeCommand ??
                       (_agreeCommand = new RelayCommand<StudentEvaluate>(AgreeCommand_OnExecute));
            }
        }

        /// <summary>
        /// Approving a student's ask submits a plus point tied to the ask's recordId. On success,
        /// SubmitEvaluateStudent raises the matching rank-list counter and removes the ask from the
        /// list.
        /// </summary>
        private void AgreeCommand_OnExecute(StudentEvaluate studentEvaluate)
        {
            SubmitEvaluateStudent(studentEvaluate, true, true);
        }

        private ICommand _agreeAllCommand;

        public ICommand AgreeAllCommand
        {
            get
            {
                return _agreeAllCommand ?? (_agreeAllCommand = new RelayCommand(AgreeAllCommand_OnExecute));
            }
        }

        /// <summary>
        /// Approves every displayed ask in one batch request.
        /// </summary>
        private void AgreeAllCommand_OnExecute()
        {
            SubmitEvaluateStudents(true);
        }

        private ICommand _clearAllCommand;

        public ICommand ClearAllCommand
        {
            get
            {
                return _clearAllCommand ?? (_clearAllCommand = new RelayCommand(ClearAllCommand_OnExecute));
            }
        }

        /// <summary>
        /// Rejects every displayed ask in one batch request. The asks are still removed from the
        /// list, but no counters are raised.
        /// </summary>
        private void ClearAllCommand_OnExecute()
        {
            SubmitEvaluateStudents(false);
        }

        #endregion

        #region Submit Student evaluate

        /// <summary>
        /// Sends one evaluation for a single student, or for the whole class when studentEvaluate
        /// is null. Local state is changed only after a success reply: the rank-list counter is
        /// raised only when isAgree is true, and the ask list is trimmed only for entries that
        /// carry a recordId.
        /// </summary>
        private void SubmitEvaluateStudent(StudentEvaluate studentEvaluate, bool bAdd, bool isAgree = false)
        {
            // evaluateResult is "1" for a plus point and "0" for a minus point. classId,
            // scheduleId and teacherId come from the shared teacher context.
            BatchSubmitEvaluateReq req = new BatchSubmitEvaluateReq
                                             {
                                                 evaluateId = "",
                                                 evaluateResult = bAdd ? "1" : "0",
                                                 classId = TeacherCenterBootstrapper.TeacherContext.VncInfo.classId,
                                                 scheduleId =
                                                     TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.
                                                     scheduleId,
                                                 teacherId =
                                                     TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.
                                                     userAccount,
                                             };
            // A whole-class request carries no record list.
            if (studentEvaluate == null)
            {
                req.type = "4";
            }
            else
            {
                req.type = "1";
                // A recordId marks the student as coming from the ask list. An empty recordId is
                // sent as null with isAskEvaluate "0", a plain teacher evaluation.
                req.isAskEvaluate = string.IsNullOrEmpty(studentEvaluate.recordId) ? "0" : "1";

                req.evaluateRecordList = new List<StudentEvaluate>
                                               {
                                                   new StudentEvaluate
                                                       {
                                                           studentId = studentEvaluate.studentId,
                                                           recordId =
                                                               string.IsNullOrEmpty(studentEvaluate.recordId)
                                                                   ? null
                                                                   : studentEvaluate.recordId
                                                       }
                                               };
            }

            // The reply callback receives a success flag, the parsed response and an
            // exception-like argument whose Message is shown on failure.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService
                <BatchSubmitEvaluateReq, BatchSubmitEvaluateRsp>().GetJsonData(req,
                                                                               (b, rsp, arg3) =>
                                                                               {
                                                                                   if (b && rsp != null)
                                                                                   {
                                                                                       // Both 0 and 200 count as success. Any other code
                                                                                       // falls through to the failure message.
                                                                                       if (rsp.serverResult.
                                                                                           resultCode == 0 ||
                                                                                           rsp.serverResult.
                                                                                           resultCode == 200)
                                                                                       {
                                                                                           // Whole-class points aren't applied locally here.
                                                                                           // The whole-class row is updated by the next rank
                                                                                           // poll or by ReflushCommentData.
                                                                                           if (studentEvaluate == null)
                                                                                           {
                                                                                               return;
                                                                                           }

                                                                                           // Only approvals raise the local counter at once.
                                                                                           // Direct plus or minus clicks wait for polling or a
                                                                                           // pushed message to change the displayed numbers.
                                                                                           if (isAgree)
                                                                                           {
                                                                                               var originalStudentEvaluate =
                                                                                                   StudentEvaluateRankList.
                                                                                                       FirstOrDefault(
                                                                                                           o =>
                                                                                                           Equals(
                                                                                                               o.studentId,
                                                                                                               studentEvaluate
                                                                                                                   .
                                                                                                                   studentId));

                                                                                               if (originalStudentEvaluate != null)
                                                                                               {
                                                                                                   StudentOrGroupEvaluate(
                                                                                                       bAdd,
                                                                                                       originalStudentEvaluate); 
                                                                                               }
                                                                                           }

                                                                                           // Entries without a recordId aren't in the ask list,
                                                                                           // so there is nothing to remove.
                                                                                           if (string.IsNullOrEmpty(studentEvaluate.recordId))
                                                                                           {
                                                                                               return;
                                                                                           }

                                                                                           // The ask list is bound to the view, so it is
                                                                                           // changed on the UI thread.
                                                                                           DispatcherUtils.Invoke(
                                                                                               () =>
                                                                                               StudentAskEvaluateList
                                                                                                   .Remove(
                                                                                                       studentEvaluate));

                                                                                           // When the last displayed ask is handled, a refresh
                                                                                           // fetches any asks that arrived in the meantime.
                                                                                           if (StudentAskEvaluateList.Count <= 0)
                                                                                           {
                                                                                               GetAskList(true);
                                                                                           }

                                                                                           return;
                                                                                       }
                                                                                   }

                                                                                   // The localized failure prefix is followed by the
                                                                                   // server's message when a response exists, or
                                                                                   // otherwise by the message of the callback's third
                                                                                   // argument.
                                                                                   MsgBoxService.ShowMsg(
                                                                                       LanguageFactory.GetStringByKey(
                                                                                           "TeacherCenter_EvaluationFailed") +
                                                                                       (rsp != null
                                                                                            ? rsp.serverResult.
                                                                                                  resultMessage
                                                                                            : arg3.Message),
                                                                                       LanguageFactory.LanguageKeys.
                                                                                           GlobalLanguage_Prompt);
                                                                               }, true);
        }
        #endregion

        #region Submit Group evaluate

        /// <summary>
        /// Sends a plus or minus point for one group (type "2"). Success changes nothing locally:
        /// the new counts arrive through the next rank poll or ReflushCommentData.
        /// </summary>
        private void SubmitEvaluatesGroup(GroupEvaluate groupEvaluate, bool bAdd)
        {
            BatchSubmitEvaluateReq req = new BatchSubmitEvaluateReq
                                             {
                                                 type = "2",
                                                 evaluateId = "",
                                                 groupId = groupEvaluate.groupId,
                                                 evaluateResult = bAdd ? "1" : "0",
                                                 classId = TeacherCenterBootstrapper.TeacherContext.VncInfo.classId,
                                                 teacherId =
                                                     TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.
                                                     userAccount,
                                                 scheduleId =
                                                     TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.
                                                     scheduleId
                                             };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService
                <BatchSubmitEvaluateReq, BatchSubmitEvaluateRsp>().GetJsonData(req,
                                                                               (b, rsp, arg3) =>
                                                                               {
                                                                                   // This uses the same success rule as the student
                                                                                   // path: the call succeeded, a response exists, and
                                                                                   // the result code is 0 or 200.
                                                                                   if (!b || (rsp == null) ||
                                                                                       (rsp.serverResult.resultCode != 0 &&
                                                                                        rsp.serverResult.resultCode != 200))
                                                                                   {
                                                                                       MsgBoxService.ShowMsg(
                                                                                           LanguageFactory.GetStringByKey(
                                                                                               "TeacherCenter_EvaluationFailed") +
                                                                                           (rsp != null
                                                                                                ? rsp.serverResult.
                                                                                                      resultMessage
                                                                                                : arg3.Message),
                                                                                           LanguageFactory.LanguageKeys.
                                                                                               GlobalLanguage_Prompt);
                                                                                   }
                                                                               }, true);
        }


        /// <summary>
        /// Sends every displayed ask in one batch with the same result ("1" approve, "0" reject).
        /// The list is copied to plain recordId and studentId pairs, because the displayed list is
        /// cleared before the reply arrives.
        /// </summary>
        private void SubmitEvaluateStudents(bool bAgree)
        {
            var list = new List<StudentEvaluate>();
            foreach (var se in StudentAskEvaluateList)
            {
                list.Add(new StudentEvaluate
                             {
                                 recordId = se.recordId,
                                 studentId = se.studentId
                             });
            }

            BatchSubmitEvaluateReq req = new BatchSubmitEvaluateReq
                                             {
                                                 type = "1",
                                                 evaluateId = "",
                                                 isAskEvaluate = "1",
                                                 evaluateRecordList = list,
                                                 evaluateResult = bAgree ? "1" : "0",
                                                 scheduleId =
                                                     TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.
                                                     scheduleId,
                                                 teacherId =
                                                     TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.
                                                     userAccount,
                                             };
            // The ask view is emptied at once, before the server answers. On failure the reload
            // below brings the asks back.
            NoAskInfo = true;
            NotShowAskNum = 0;
            StudentAskEvaluateList.Clear();

            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService
                <BatchSubmitEvaluateReq, BatchSubmitEvaluateRsp>().GetJsonData(req,
                                                                               (b, rsp, arg3) =>
                                                                               {
                                                                                   // Approved asks raise each matching student's plus
                                                                                   // counter locally. For rejected asks, nothing local
                                                                                   // changes.
                                                                                   if (b && rsp != null &&
                                                                                       (rsp.serverResult.
                                                                                            resultCode == 0 ||
                                                                                        rsp.serverResult.
                                                                                            resultCode == 200))
                                                                                   {
                                                                                       // The loop walks the request's own record copies,
                                                                                       // which are unaffected by the earlier Clear of
                                                                                       // StudentAskEvaluateList.
                                                                                       foreach (var studentEvaluate in req.evaluateRecordList)
                                                                                       {
                                                                                           var originalStudentEvaluate =
                                                                                               StudentEvaluateRankList
                                                                                                   .FirstOrDefault(
                                                                                                       o =>
                                                                                                       Equals(o.studentId, studentEvaluate.studentId));

                                                                                           if (originalStudentEvaluate != null && bAgree)
                                                                                           {
                                                                                               StudentOrGroupEvaluate(true, originalStudentEvaluate);
                                                                                           }
                                                                                       }
                                                                                   }
                                                                                   else
                                                                                   {
                                                                                       MsgBoxService.ShowMsg(
                                                                                           LanguageFactory.GetStringByKey(
                                                                                               "TeacherCenter_EvaluationFailed") +
                                                                                           (rsp != null
                                                                                                ? rsp.serverResult.
                                                                                                      resultMessage
                                                                                                : arg3.Message),
                                                                                           LanguageFactory.LanguageKeys.
                                                                                               GlobalLanguage_Prompt);
                                                                                   }

                                                                                   // The ask list is reloaded after success and after
                                                                                   // failure alike, to resynchronize it with the
                                                                                   // server.
                                                                                   GetAskList(true);
                                                                               }, true);
        }

        /// <summary>
        /// Raises one plus or minus counter on a group or student row in place. The counters are
        /// strings. Values that don't parse as integers are left unchanged.
        /// </summary>
        private void StudentOrGroupEvaluate(bool bAdd, object studentOrGroup)
        {
            if (studentOrGroup is GroupEvaluate)
            {
                var groupEvaluate = studentOrGroup as GroupEvaluate;

                if (bAdd)
                {
                    int plusnum;
                    // For example, plusNum "4" becomes "5".
                    if (int.TryParse(groupEvaluate.plusNum, out plusnum))
                    {
                        groupEvaluate.plusNum = (plusnum + 1).ToString();
                    }
                }
                else
                {
                    int minusnum;
                    if (int.TryParse(groupEvaluate.minusNum, out minusnum))
                    {
                        // minusNum is shown as a positive count. A value of "-3" becomes "4", and
                        // "3" becomes "4" as well.
                        groupEvaluate.minusNum = (Math.Abs(minusnum) + 1).ToString();
                    }
                }
            }

            if (studentOrGroup is StudentEvaluate)
            {
                var studentEvaluate = studentOrGroup as StudentEvaluate;

                if (bAdd)
                {
                    int plusnum;
                    if (int.TryParse(studentEvaluate.plusNum, out plusnum))
                    {
                        studentEvaluate.plusNum = (plusnum + 1).ToString();
                    }
                }
                else
                {
                    int minusnum;
                    if (int.TryParse(studentEvaluate.minusNum, out minusnum))
                    {
                        studentEvaluate.minusNum = (Math.Abs(minusnum) + 1).ToString();
                    }
                }
            }
        }
        #endregion

        #region Get evaluate rank list

        /// <summary>
        /// Rebuilds FirstCharList from the students' PinYin, so that the index bar lists only
        /// letters that some student's name starts with.
        /// </summary>
        private void RefreshFirstCharState()
        {
            FirstCharList.Clear();
            char[] firstCharChar = FirstChars.ToCharArray();

            int[] firstInitArray = new int[FirstCharSetNum];

            // Skip(1) leaves out the whole-class row that SetStudentList places at index 0.
            foreach (StudentEvaluate studentEvaluate in StudentEvaluateRankList.Skip(1))
            {
                if (string.IsNullOrEmpty(studentEvaluate.PinYin))
                {
                    // PinYin is computed once and cached on the item. Items for which NameHelper
                    // returns empty are not counted anywhere.
                    studentEvaluate.PinYin = NameHelper.WholeChars(studentEvaluate);
                }

                if (!string.IsNullOrEmpty(studentEvaluate.PinYin))
                {
                    bool isFind = false;
                    // The search starts at 1 to skip '#'. A PinYin such as "wang" matches 'W' at
                    // index 23, and the case of the letters is ignored.
                    for (int i = 1; i < FirstCharSetNum; i++)
                    {
                        if (studentEvaluate.PinYin.StartsWith(firstCharChar[i].ToString(),
                                                              StringComparison.InvariantCultureIgnoreCase))
                        {
                            firstInitArray[i] = 1;
                            isFind = true;
                            break;
                        }
                    }
                    // A PinYin that starts with no letter, such as a digit, marks the '#' bucket.
                    if (!isFind)
                    {
                        firstInitArray[0] = 1;
                    }
                }
            }

            // The array is walked in index order, so the result is '#' first and then the letters
            // alphabetically, each at most once.
            for (int i = 0; i < FirstCharSetNum; i++)
            {
                if (firstInitArray[i] == 1)
                {
                    FirstCharList.Add(new FirstCharModel
                    {
                        FirstChar = firstCharChar[i].ToString(),
                        IsEnable = true
                    });
                }
            }
        }

        /// <summary>
        /// Requests the rank list for the current mode. bRefresh true clears the list and rebuilds
        /// it from the reply. false (the timer path) patches existing items. Every reply re-arms
        /// the rank timer if the panel is visible.
        /// </summary>
        private void GetRankList(bool bRefresh = false)
        {
            // Clearing before the request also makes SetGroupList and SetStudentList take their
            // rebuild branch, because they treat an empty list like a refresh.
            if (bRefresh)
            {
                if (_isGroup)
                {
                    GroupEvaluateRankList.Clear();
                }
                else
                {
                    StudentEvaluateRankList.Clear();
                }
            }

            // Group mode sends type "2" without isOrder. Student mode sends isOrder "1" with an
            // empty type.
            var getEvaluateRankListReq = new GetEvaluateRankListReq
                                             {
                                                 type = _isGroup ? "2" : "",
                                                 isOrder = _isGroup ? "" : "1",
                                                 classId = TeacherCenterBootstrapper.TeacherContext.VncInfo.classId,
                                                 scheduleId =
                                                     TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.
                                                     scheduleId,
                                                 teacherId =
                                                     TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.
                                                     userAccount,
                                             };

            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService
                <GetEvaluateRankListReq, GetEvaluateRankListRsp>().GetJsonData(getEvaluateRankListReq, (b, rsp, arg3) =>
                {
                    // A failure is logged. Only a refreshing call shows the empty-data
                    // placeholder, so a failed poll keeps the rows already displayed.
                    if (!b || rsp == null || (rsp.serverResult.resultCode != 200 && rsp.serverResult.resultCode != 0))
                    {
                        Log.Write(Log.LogType.STATUS, rsp != null ? rsp.serverResult.resultMessage : "", arg3 != null ? arg3.Message : "");

                        if (bRefresh)
                        {
                            DispatcherUtils.Invoke(() =>
                            {
                                if (_isGroup)
                                {
                                    NoGroupRankDataVisibility = Visibility.Visible;
                                }
                                else
                                {
                                    NoStudentRankDataVisibility = Visibility.Visible;
                                }
                            });
                        }
                    }
                    else
                    {
                        // Both setters change bound collections, so they run synchronously on the
                        // UI thread.
                        if (_isGroup)
                        {
                            DispatcherUtils.Invoke(() => { SetGroupList(bRefresh, rsp); });
                        }
                        else
                        {
                            DispatcherUtils.Invoke(() => SetStudentList(bRefresh, rsp));
                        }
                    }

                    // The re-arm runs on success and failure alike, so a failed request doesn't
                    // end the polling. It stops only when the panel is hidden or the timer is
                    // detached.
                    DispatcherUtils.Invoke(() =>
                    {
                        if (IsVisable == Visibility.Visible)
                        {
                            _refreshRankListTimer.Stop();
                            _refreshRankListTimer.Start();
                        }
                    });
                }, true);
        }

        /// <summary>
        /// Polls without refreshing, so SetStudentList or SetGroupList patches the existing rows in
        /// place.
        /// </summary>
        public void RefreshRankListTimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            GetRankList();
        }

        /// <summary>
        /// Updates the student display list from a rank reply and then rebuilds
        /// StudentEvaluateRankSortList, the ranked view of the reply's students.
        /// </summary>
        private void SetStudentList(bool bRefresh, GetEvaluateRankListRsp rsp)
        {
            // An empty display list is rebuilt even on a poll. For example, a failed first load is
            // recovered by the next timer reply.
            if (bRefresh || StudentEvaluateRankList.Count == 0)
            {
                StudentEvaluateRankList.Clear();
                if (rsp.studentList.IsEmpty())
                {
                    NoStudentRankDataVisibility = Visibility.Visible;
                }
                else
                {
                    List<StudentEvaluate> studentEvaluates = rsp.studentList.ToList();
                    // The display order is the name order given by FirstCharComparer, which is
                    // independent of rank.
                    studentEvaluates.Sort(new FirstCharComparer());

                    // A synthetic whole-class row with studentId "0" and the class-wide plus and
                    // minus totals. The commands recognize it by that id.
                    var firstRow = new StudentEvaluate
                                       {
                                           evaluateNum = "0",
                                           studentId = "0",
                                           plusNum = rsp.classPlusNum,
                                           minusNum = rsp.classMinusNum,
                                           studentName = LanguageFactory.GetStringByKey("GlobalLanguage_WholeClass")
                                       };

                    // At index 0 this row is what RefreshFirstCharState skips and what the command
                    // handlers map to a whole-class evaluation.
                    studentEvaluates.Insert(0, firstRow);

                    StudentEvaluateRankList.AddRange(studentEvaluates);
                    NoStudentRankDataVisibility = Visibility.Collapsed;
                }
                RefreshFirstCharState();
            }
            else
            {
                // Poll path: rows are neither added nor removed, and only students already
                // displayed are patched.
                if (rsp.studentList.IsNotEmpty())
                {
                    foreach (StudentEvaluate studentEvaluate in rsp.studentList)
                    {
                        // Only an existing row whose id matches and whose evaluateNum, rank,
                        // plusNum or minusNum differs is found. Unchanged rows are skipped, so no
                        // property is rewritten.
                        StudentEvaluate originalStudentEvaluate =
                            StudentEvaluateRankList.FirstOrDefault(
                                o =>
                                Equals(o.studentId, studentEvaluate.studentId) &&
                                (!Equals(o.evaluateNum, studentEvaluate.evaluateNum) ||
                                 !Equals(o.rank, studentEvaluate.rank) || !Equals(o.plusNum, studentEvaluate.plusNum) ||
                                 !Equals(o.minusNum, studentEvaluate.minusNum)));


                        if (originalStudentEvaluate != null)
                        {
                            originalStudentEvaluate.plusNum = studentEvaluate.plusNum;

                            int minusnum;
                            int absMinusNum = 0;
                            // minusNum is stored as a positive count. "-2" becomes "2", and an
                            // unparseable value becomes "0".
                            if (int.TryParse(studentEvaluate.minusNum, out minusnum))
                            {
                                absMinusNum = Math.Abs(minusnum);
                            }

                            originalStudentEvaluate.minusNum = absMinusNum.ToString();
                            originalStudentEvaluate.evaluateNum = studentEvaluate.evaluateNum;
                            originalStudentEvaluate.rank = studentEvaluate.rank;
                        }
                    }
                }
            }

            // The ranked list is rebuilt on every reply, whether it is a refresh or a poll.
            if (rsp.studentList.IsNotEmpty())
            {
                // The sort runs on the reply's own list: rank_int in descending order, with ties
                // kept in the display list's order.
                rsp.studentList.Sort(delegate(StudentEvaluate a, StudentEvaluate b)
                                         {
                                             if (a.rank_int > b.rank_int)
                                             {
                                                 return -1;
                                             }
                                             if (a.rank_int < b.rank_int)
                                             {
                                                 return 1;
                                             }
                                             // IndexOf is -1 for students missing from the display
                                             // list. Such a student sorts before a displayed
                                             // student with the same rank_int.
                                             StudentEvaluate originalStudentEvaluateA =
                                                 StudentEvaluateRankList.FirstOrDefault(
                                                     o => Equals(o.studentId, a.studentId));

                                             int indexA = originalStudentEvaluateA == null
                                                              ? -1
                                                              : StudentEvaluateRankList.IndexOf(
                                                                  originalStudentEvaluateA);

                                             StudentEvaluate originalStudentEvaluateB =
                                                 StudentEvaluateRankList.FirstOrDefault(
                                                     o => Equals(o.studentId, b.studentId));

                                             int indexB = originalStudentEvaluateB == null
                                                              ? -1
                                                              : StudentEvaluateRankList.IndexOf(
                                                                  originalStudentEvaluateB);

                                             // For a tie, the student who is higher in the display
                                             // list (the smaller index) comes first.
                                             if (indexA >= indexB)
                                             {
                                                 return 1;
                                             }
                                             return -1;
                                         });

                // Ranks are rewritten as positions. For example, rank_int values 12, 9, 9 become
                // ranks "1", "2" and "3", and the two 9s stay in display order.
                for (int i = 0; i < rsp.studentList.Count; i++)
                {
                    rsp.studentList[i].rank = (i + 1).ToString();
                }

                // Assigning a new collection raises the property change, so the view rebinds to
                // the new ranking.
                StudentEvaluateRankSortList = rsp.studentList.ToObservableCollection();
            }
            else
            {
                StudentEvaluateRankSortList = new ObservableCollection<StudentEvaluate>();
            }
        }
        
        /// <summary>
        /// Updates the group display list from a rank reply, then re-ranks the same group objects
        /// and publishes them as GroupEvaluateRankSortList.
        /// </summary>
        private void SetGroupList(bool bRefresh, GetEvaluateRankListRsp rsp)
        {
            // There is no Clear here. On a refresh, GetRankList has already emptied the list
            // before the request was sent.
            if (bRefresh || GroupEvaluateRankList.Count == 0)
            {
                if (rsp.groupList.IsEmpty())
                {
                    NoGroupRankDataVisibility = Visibility.Visible;
                }
                else
                {
                    List<GroupEvaluate> newList = GetGroupByName(rsp.groupList);

                    GroupEvaluateRankList.AddRange(newList);

                    NoGroupRankDataVisibility = Visibility.Collapsed;
                }
            }
            else if (rsp.groupList.IsNotEmpty())
            {
                // GetGroupByName removes items from rsp.groupList as it orders them, so the
                // reply's list is consumed here.
                List<GroupEvaluate> tempNameList = GetGroupByName(rsp.groupList);

                for (int index = 0; index < tempNameList.Count(); index++)
                {
                    var groupEvaluate = tempNameList[index];
                    var existGroupEvaluate = GroupEvaluateRankList.FirstOrDefault(o => o.groupId.Equals(tempNameList[index].groupId));

                    if (existGroupEvaluate != null)
                    {
                        // Only evaluateNum and plusNum are copied from the poll. Groups not yet
                        // displayed are not added.
                        if (!Equals(existGroupEvaluate.evaluateNum, groupEvaluate.evaluateNum))
                        {
                            existGroupEvaluate.evaluateNum = groupEvaluate.evaluateNum;
                        }
                        if (!Equals(existGroupEvaluate.plusNum, groupEvaluate.plusNum))
                        {
                            existGroupEvaluate.plusNum = groupEvaluate.plusNum;
                        }
                    }
                }
            }

            // The copy shares its objects with GroupEvaluateRankList, so the rank strings below
            // are also changed on the displayed rows.
            List<GroupEvaluate> groupEvaluates = GroupEvaluateRankList.ToList();
            groupEvaluates.Sort(delegate(GroupEvaluate a, GroupEvaluate b)
                                    {
                                        if (a.rank_int > b.rank_int)
                                        {
                                            return -1;
                                        }
                                        if (a.rank_int < b.rank_int)
                                        {
                                            return 1;
                                        }
                                        // Ties keep the display order. Every group is in the
                                        // display list, so both indices are valid.
                                        return GroupEvaluateRankList.IndexOf(a) < GroupEvaluateRankList.IndexOf(b) ? -1 : 1;
                                    });

            // The rank becomes the position after sorting, starting at "1".
            for (int i = 0; i < groupEvaluates.Count; i++)
            {
                groupEvaluates[i].rank = (i + 1).ToString();
            }

            // Replaces the sorted collection as a whole, so the binding sees a single change.
            GroupEvaluateRankSortList = groupEvaluates.ToObservableCollection();
        }

        /// <summary>
        /// Orders groups by their names: first by the first auto-numbering scheme (numbers 1 to
        /// 20), then by the second scheme (1 to 20), then the remaining groups by PinYin. Matched
        /// groups are removed from groupList, so the caller's list is changed.
        /// </summary>
        private List<GroupEvaluate> GetGroupByName(List<GroupEvaluate> groupList)
        {
            List<GroupEvaluate> tempNameList = new List<GroupEvaluate>();

            //part 1
            for (int i = 0; i < 20; i++)
            {
                // The name prefix for number i + 1 in the AutoNumType.自动组号 scheme.
                string groupName = AutoNumFieldUtils.GetAutoNum(AutoNumType.自动组号, i + 1);
                // From the tenth number on (i >= 9), a leading "一" is stripped from the generated
                // number before the suffix is added.
                if (i >= 9)
                {
                    if (groupName.StartsWith("一"))
                    {
                        groupName = groupName.Substring(1);
                    }
                }
                groupName += "组";

                // The search stops once every group has been placed.
                if (groupList.IsEmpty())
                {
                    break;
                }

                // Every group whose name starts with this prefix is taken, in groupList order,
                // before moving on to the next number.
                while (true)
                {
                    var findGroupEvaluate =
                        groupList.FirstOrDefault(ge => ge.groupName.StartsWith(groupName));

                    if (findGroupEvaluate == null)
                        break;

                    tempNameList.Add(findGroupEvaluate);
                    groupList.Remove(findGroupEvaluate);
                }
            }

            //part 2
            for (int i = 0; i < 20; i++)
            {
                // The second pass uses the AutoNumType.组员号 scheme, without the leading-character
                // stripping.
                string groupName = AutoNumFieldUtils.GetAutoNum(AutoNumType.组员号, i + 1);
                groupName += "组";

                if (groupList.IsEmpty())
                {
                    break;
                }

                while (true)
                {
                    var findGroupEvaluate =
                        groupList.FirstOrDefault(ge => ge.groupName.StartsWith(groupName));

                    if (findGroupEvaluate == null)
                        break;

                    tempNameList.Add(findGroupEvaluate);
                    groupList.Remove(findGroupEvaluate);
                }
            }

            //part3
            if (groupList.IsNotEmpty())
            {
                // Groups that match neither pass go last, ordered by PinYin.
                groupList.Sort(ComparisonGroup);
                tempNameList.AddRange(groupList);
            }
            return tempNameList;
        }

        /// <summary>
        /// Used as the Comparison for the leftover groups. It caches each group's Pinyin on first
        /// use so that it is computed only once.
        /// </summary>
        private int ComparisonGroup(GroupEvaluate x, GroupEvaluate y)
        {
            if (string.IsNullOrEmpty(x.Pinyin))
            {
                x.Pinyin = NameHelper.WholeChars(x);
            }
            if (string.IsNullOrEmpty(y.Pinyin))
            {
                y.Pinyin = NameHelper.WholeChars(y);
            }

            // An ordinal comparison orders by character code, so uppercase letters sort before
            // lowercase letters.
            return string.CompareOrdinal(x.Pinyin, y.Pinyin);
        }

        #endregion

        #region Get ask evaluate

        private ICommand _refreshAskCommand;

        public ICommand RefreshAskCommand
        {
            get
            {
                return _refreshAskCommand ?? (_refreshAskCommand = new RelayCommand(RefreshAskCommand_OnExecute));
            }
        }

        /// <summary>
        /// A manual reload that also resets the unshown count.
        /// </summary>
        private void RefreshAskCommand_OnExecute()
        {
            GetAskList(true);
        }

        /// <summary>
        /// Set by InitData the first time, so that a second InitData doesn't start a second ask
        /// polling chain.
        /// </summary>
        private bool _bAskRun;
        private readonly Timer _refreshAskListTimer;
        /// <summary>
        /// Public so that other code can reach the rank timer. IsVisable and the rank callback
        /// start and stop it.
        /// </summary>
        public readonly Timer _refreshRankListTimer;

        /// <summary>
        /// Fetches the student ask list. bRefresh true puts new asks straight into the displayed
        /// list, while a poll only drops asks the server no longer returns and counts the new ones
        /// as unshown.
        /// </summary>
        private void GetAskList(bool bRefresh = false)
        {
            // Setting 0 also rebroadcasts the toolbar warning before the request goes out.
            if (bRefresh)
            {
                NotShowAskNum = 0;
            }

            var getAskEvaluateListReq = new GetAskEvaluateListReq
                                            {
                                                classId = TeacherCenterBootstrapper.TeacherContext.VncInfo.classId,
                                                scheduleId =
                                                    TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.
                                                    scheduleId,
                                                teacherId =
                                                    TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.
                                                    userAccount,
                                            };

            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService
                <GetAskEvaluateListReq, GetAskEvaluateListRsp>().
                GetJsonData(getAskEvaluateListReq, (b, rsp, arg3) =>
                {
                    if (!b || rsp == null || (rsp.serverResult.resultCode != 200 && rsp.serverResult.resultCode != 0))
                    {
                        Log.Write(Log.LogType.STATUS, rsp != null ? rsp.serverResult.resultMessage : "", arg3 != null ? arg3.Message : "");

                        // On a failed refresh the ask view shows its empty state. On a failed poll
                        // the view is left as it is.
                        if (bRefresh)
                        {
                            NoAskInfo = true;
                        }
                    }
                    else
                    {
                        // The displayed ask list is bound to the view, so it is changed on the UI
                        // thread.
                        DispatcherUtils.Invoke(() => SetAskListData(rsp, bRefresh));
                    }

                    // The timer is re-armed after every reply, success or failure, so the ask
                    // polling continues until Dispose detaches and stops it.
                    _refreshAskListTimer.Stop();
                    _refreshAskListTimer.Start();
                }, true);
        }

        /// <summary>
        /// Applies an ask reply. SetAskNum first collects the reply's records that aren't
        /// displayed. On a refresh these are shown at once. On a poll they only raise the unshown
        /// count.
        /// </summary>
        private void SetAskListData(GetAskEvaluateListRsp rsp, bool bRefresh)
        {
            // On a refresh, records are only added. Displayed asks that are missing from the reply
            // stay in the list.
            if (bRefresh)
            {
                SetAskNum(rsp);
                List<StudentEvaluate> tempList = new List<StudentEvaluate>();

                // This repeats the filter SetAskNum just applied, so tempList receives the same
                // records in reply order.
                foreach (var se in _notShowList)
                {
                    var studentEvaluate = StudentAskEvaluateList.FirstOrDefault(o => o.recordId.Equals(se.recordId));
                    if (studentEvaluate == null)
                    {
                        tempList.Add(se);
                    }
                }
                _notShowList.Clear();

                // The records are inserted at increasing indices, so they appear at the top in
                // reply order. For displayed [r1, r2] and a reply [r1, r2, r3, r4], the list
                // becomes [r3, r4, r1, r2].
                for (int i = 0; i < tempList.Count; i++)
                {
                    StudentAskEvaluateList.Insert(i, tempList[i]);
                }
                tempList.Clear();
                // _notShowList was just cleared, so this sets 0 and rebroadcasts the warning.
                NotShowAskNum = _notShowList.Count;
                NoAskInfo = StudentAskEvaluateList.IsEmpty();
                return;
            }

            // Poll path: displayed asks whose recordId is missing from the reply are removed. For
            // displayed [r1, r2] and a reply [r2, r5], r1 is removed.
            var droppedEvaluates = new List<StudentEvaluate>();
            foreach (var studentEvaluate in StudentAskEvaluateList)
            {
                //如果rsp没有这个record
                if (rsp.studentList.FirstOrDefault(o => Equals(o.recordId, studentEvaluate.recordId)) == null)
                {
                    droppedEvaluates.Add(studentEvaluate);
                }
            }

            if (droppedEvaluates.IsNotEmpty())
            {
                foreach (var studentEvaluate in droppedEvaluates)
                {
                    StudentAskEvaluateList.Remove(studentEvaluate);
                }
            }

            // Called after the removal, so r5 in the example lands in _notShowList and
            // NotShowAskNum becomes 1.
            SetAskNum(rsp);
        }

        /// <summary>
        /// Recomputes _notShowList as the reply's records whose recordId isn't displayed, and
        /// updates the unshown count and the empty-state flag.
        /// </summary>
        private void SetAskNum(GetAskEvaluateListRsp rsp)
        {
            // The pending list is rebuilt from scratch on each reply, so pending records the
            // server dropped disappear too.
            _notShowList.Clear();
            foreach (var se in rsp.studentList)
            {
                var studentEvaluate = StudentAskEvaluateList.FirstOrDefault(o => o.recordId.Equals(se.recordId));
                if (studentEvaluate == null)
                {
                    _notShowList.Add(se);
                }
            }

            // Each assignment rebroadcasts the toolbar warning, so the warning follows every ask
            // reply.
            NotShowAskNum = _notShowList.Count;

            // With the info window open and nothing displayed, pending records clear the empty
            // state, so the window can offer to show them. In every other case with the window
            // open, NoAskInfo keeps its value.
            if (IsEvaluateInfoWindowShow)
            {
                if (StudentAskEvaluateList.Count == 0)
                {
                    if (_notShowList.Count != 0)
                    {
                        NotShowAskNum = _notShowList.Count;
                        NoAskInfo = false;
                    }
                }
            }
            else
            {
                // With the window closed, the empty state follows the displayed list alone.
                NoAskInfo = StudentAskEvaluateList.IsEmpty();
            }
        }

        /// <summary>
        /// A poll, not a refresh: new asks are counted but not displayed.
        /// </summary>
        private void RefreshAskListTimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            GetAskList();
        }

        /// <summary>
        /// Applies a pushed class comment message to the local counters without a server round
        /// trip. zanState "1" means a plus point, and any other value a minus point.
        /// </summary>
        public void ReflushCommentData(ClassCommentMessage cMsg)
        {
            bool state = (cMsg.zanState == "1") ? true : false;
            if (cMsg.evaluateObjectType == "0")
            {
                // evaluateObjectType "0" raises every row in the student rank list, including the
                // whole-class row at index 0.
                foreach (StudentEvaluate studentEvaluate in StudentEvaluateRankList)
                {
                    StudentOrGroupEvaluate(state, studentEvaluate);
                }
            }
            else if (cMsg.evaluateObjectType == "1")
            {
                // Type "1" is applied only in group mode and only when the group id is already
                // listed. Types other than "0", "1" and "2" are ignored.
                if (_isGroup)
                {
                   GroupEvaluate groupEvaluate = GroupEvaluateRankList.FirstOrDefault(o => Equals(o.groupId, cMsg.evaluateObjectId));
                   if (groupEvaluate == null)
                    {
                        return;
                    }
                   StudentOrGroupEvaluate(state, groupEvaluate);
                }
            }
            else if (cMsg.evaluateObjectType == "2")
            {
                // Type "2" raises the one student row whose studentId equals evaluateObjectId, if
                // that row exists.
                StudentEvaluate studentEvaluate =
                    StudentEvaluateRankList.FirstOrDefault(o => Equals(o.studentId, cMsg.evaluateObjectId));
                if (studentEvaluate != null)
                {
                    StudentOrGroupEvaluate(state, studentEvaluate);
                }
            }
        }

        #endregion
    }
}
