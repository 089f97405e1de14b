/*
 * Drives a hands-up panel that polls student status every three seconds while it is visible and
 * ranks students by their raise order. Active resets the state, stores the session, requests
 * session info and shows the panel. Becoming visible starts a one-shot timer; each tick re-fetches
 * status and restarts the timer only while the panel stays visible. When
 * TeacherContext.IsAnweModel is set, raise-hand presses from answer devices arrive as messages and
 * are recorded per student under SyncRoot, and each tick sorts them to assign ranks. Otherwise
 * ranks come from the server's raseOrder values and are merged into the bound list in place.
 */
#region using

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.JsonModel.Schoolbag.GetStudentStatus;
using RalmeNix.JsonModel.Teach.GetStudentRaise;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TeacherCenter.Models;
using RalmeNix.Utils;
using MelroRex.LaunchUtils;
using AddinService.Message;
using RalmeNix.BusinessCommon.ServerConfig;

#endregion

namespace RalmeNix.TeacherCenter.ViewModel.ToolImpls
{
    public class HandsUpViewModel : ViewModelBase
    {
        #region Filed

        private Timer _timer;
        /// <summary>
        /// Session whose raise info is fetched; an empty value or "xmpp" skips the fetch.
        /// </summary>
        private string _sessionId;
        private Visibility _isVisable = Visibility.Collapsed;
        private int _seqNum;
        private string _evaluateNum = "0";
        private string _createTime;
        private ObservableCollection<StudentStatus> _listStudentStatus;
        /// <summary>
        /// Raise-hand entries from answer devices, at most one per user, always read and written
        /// under SyncRoot because the device callback and dispatcher code both touch it.
        /// </summary>
        private List<AnswerInfoModel> _answerTimeList;
        private StudentStatus _firstStudentStatus;
        private Visibility _noDataVisibility;
        private ICommand _studentCommentCommand;
        #endregion

        #region Ctor

        public HandsUpViewModel()
        {
            // AutoReset is false, so each start yields one tick; the tick restarts the timer only
            // while IsVisable is Visible, which ends polling once the panel is collapsed.
            _timer = new Timer { AutoReset = false, Interval = 3000 };
            _timer.Elapsed += timer_Tick;
            _answerTimeList = new List<AnswerInfoModel>();

            // Device presses are only listened for in IsAnweModel mode; Dispose unregisters under
            // the same condition.
            if (TeacherCenterBootstrapper.TeacherContext.IsAnweModel)
            {
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<AnswerDeviceMessager>("AnswerDeviceMsg",
                                                                 HandsUpActionCallback, this);
            }
        }

        #endregion

        #region Property

        /// <summary>
        /// Returns the instance itself, so every lock in this class shares one monitor guarding
        /// _answerTimeList.
        /// </summary>
        protected object SyncRoot
        {
            get { return this; }
        }

        public Visibility IsVisable
        {
            get { return _isVisable; }
            set
            {
                if (object.Equals(_isVisable, value))
                {
                    return;
                }

                _isVisable = value;
                RaisePropertyChanged("IsVisable");

                // The timer starts only on a real change, so repeated sets to the same value do
                // not restart polling; a change to Collapsed also starts it, giving one last tick
                // that does not restart.
                if (_timer != null)
                {
                    _timer.Start();
                }
            }
        }

        public int SeqNum
        {
            get { return _seqNum; }
            set
            {
                if (object.Equals(_seqNum, value))
                {
                    return;
                }

                _seqNum = value;
                RaisePropertyChanged("SeqNum");
            }
        }

        public string EvaluateNum
        {
            get { return _evaluateNum; }
            set
            {
                if (object.Equals(_evaluateNum, value))
                {
                    return;
                }

                _evaluateNum = value;
                RaisePropertyChanged("EvaluateNum");
            }
        }

        public string CreateTime
        {
            // Falls back to the current local time, formatted to minutes, when nothing has been
            // set, and caches it on first read.
            get { return _createTime ?? (_createTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm")); }
            set
            {
                if (object.Equals(_createTime, value))
                {
                    return;
                }

                _createTime = value;
                RaisePropertyChanged("CreateTime");
            }
        }

        public ObservableCollection<StudentStatus> ListStudentStatus
        {
            get { return _listStudentStatus ?? (_listStudentStatus = new ObservableCollection<StudentStatus>()); }
            set
            {
                _listStudentStatus = value;
                RaisePropertyChanged("ListStudentStatus");
            }
        }

        public StudentStatus FirstStudentStatus
        {
            get { return _firstStudentStatus; }
            set
            {
                _firstStudentStatus = value;
                RaisePropertyChanged("FirstStudentStatus");
            }
        }
        public Visibility NoDataVisibility
        {
            get { return _noDataVisibility; }
            set
            {
                _noDataVisibility = value;
                RaisePropertyChanged("NoDataVisibility");
            }
        }

        public ICommand StudentCommentCommand
        {
            get { return _studentCommentCommand ?? (_studentCommentCommand = new RelayCommand<FrameworkElement>(StudentCommentCommand_OnExecute)); }
        }
        #endregion

        #region Action

        /// <summary>
        /// Hands the ranked students to the listener through the sender's Tag: the first student
        /// only if it has a userId, then the rest in list order.
        /// </summary>
        private void StudentCommentCommand_OnExecute(FrameworkElement sender)
        {
            List<StudentStatus> list = new List<StudentStatus>();

            if(FirstStudentStatus !=null &&!string.IsNullOrEmpty(FirstStudentStatus.userId))
                list.Add(FirstStudentStatus);
            if(ListStudentStatus !=null && ListStudentStatus.Count > 0)
                list.AddRange(ListStudentStatus);

            sender.Tag = list;

            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(TeachCenterBookMsg.MSG_STUDENTCOMMENTDETAIL, sender);
        }
        //刷新抢答模式状态
        private void RefreshAnswerModeStatus(GetStudentStatusResp resp)
        {
            // The loop below walks only this many entries, so presses recorded after this read may
            // wait for a later tick.
            int count = 0;
            lock (SyncRoot)
            {
                count = _answerTimeList.Count;
            }

            if (count == 0)
            {
                NoDataVisibility = Visibility.Visible;
                EvaluateNum = "0";
                return;
            }

            lock (SyncRoot)
            {
                if (count > 1)
                {
                    // Sorts ascending by AnswerTime so index 0 is the earliest press; e.g. A at 5
                    // and B at 2 become B, A.
                    _answerTimeList.Sort((a, b) =>
                    {
                        if (a.AnswerTime < b.AnswerTime)
                        {
                            return -1;
                        }
                        return 1;
                    });
                }
                for (int i = 0; i < count; ++i)
                {
                    // Users missing from the server response yield null and are skipped, but the
                    // index still advances, so ranks follow press order: if the first entry has no
                    // match, FirstStudentStatus becomes null and the next student is still ranked
                    // "2".
                    StudentStatus student = resp.studentStatusList.FirstOrDefault(o => object.Equals(o.userId, _answerTimeList[i].UserId));
                    if (i == 0)
                    {
                        FirstStudentStatus = student;
                        if (FirstStudentStatus != null)
                        {
                            FirstStudentStatus.raseOrder = "1";
                            CheckUserPortaitPath(FirstStudentStatus);
                        }
                    }
                    else
                    {
                        if (student != null)
                        {
                            student.raseOrder = (i + 1).ToString();
                            CheckUserPortaitPath(student);
                            ListStudentStatus.Add(student);
                        }
                    }
                }
            }

            // Counts only matched students, so three presses with one unknown user give an
            // EvaluateNum of "2".
            int total = ListStudentStatus.Count + (FirstStudentStatus == null ? 0 : 1);

            EvaluateNum = total.ToString();
            NoDataVisibility = Visibility.Collapsed;
        }
        //检查学生头像路径
        private void CheckUserPortaitPath(StudentStatus student)
        {
            // An empty portaitFile becomes null for every student except the one ranked "1", which
            // keeps the empty value; a non-empty one is turned into a server address through
            // ServerUriService.
            if (string.IsNullOrEmpty(student.portaitFile))
            {
                if(student.raseOrder != "1")
                    student.portaitFile = null;
            }
            else
            {
                student.portaitFile = ServerUriService.GetServerUriByRelativePathOrFileId(student.portaitFile);
            }
        }

        private void BackRefreshStudentStatus(List<StudentStatus> list)
        {
            // Reconciles ListStudentStatus with list in place rather than replacing it. E.g.
            // current A,B,C and new B,A: B sits at index 1, so it is removed and the new B is
            // inserted at 0, giving B,A,C; A is then at 1, so its raseOrder, online and
            // portaitFile are copied over; the trailing C is trimmed.
            DispatcherUtils.Invoke(() =>
            {
                for (int i = 0; i < list.Count; ++i)
                {
                    StudentStatus student = ListStudentStatus.FirstOrDefault(o => object.Equals(o.userId, list[i].userId));

                    if (student != null)
                    {
                        if (ListStudentStatus.IndexOf(student) != i)
                        {
                            ListStudentStatus.Remove(student);
                            ListStudentStatus.Insert(i, list[i]);
                        }
                        else
                        {
                            ListStudentStatus[i].raseOrder = list[i].raseOrder;
                            ListStudentStatus[i].online = list[i].online;
                            ListStudentStatus[i].portaitFile = list[i].portaitFile;
                        }
                    }
                    else
                    {
                        ListStudentStatus.Insert(i, list[i]);
                    }
                }

                while (ListStudentStatus.Count > list.Count)
                {
                    ListStudentStatus.RemoveAt(ListStudentStatus.Count - 1);
                }

                // FirstStudentStatus is held outside the list, so it is added to the total
                // separately.
                int total = ListStudentStatus.Count + (FirstStudentStatus == null ? 0 : 1);

                EvaluateNum = total.ToString();
            });
        }

        //定时去获取学生状态
        void timer_Tick(object sender, EventArgs e)
        {
            // The tick runs on a timer thread, so every change to bound state goes through
            // DispatcherUtils.Invoke.
            GetStudentStatusResp resp;
            string msg;
            string classId = TeacherCenterBootstrapper.TeacherContext.VncInfo.classId;
            string curriculumId = TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.scheduleId;

            var req = new GetStudentStatusReq { classId = classId, curriculumId = curriculumId };
            var flg = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetStudentStatusReq, GetStudentStatusResp>().GetJsonData(req, out resp, out msg);

            if (flg && resp != null && resp.studentStatusList.IsNotEmpty())
            {
                if (TeacherCenterBootstrapper.TeacherContext.IsAnweModel)
                {
                    // In this mode the list is cleared and rebuilt on every tick; the timer is
                    // restarted here and the method returns, so the restart at the end is not
                    // reached as well.
                    DispatcherUtils.Invoke(() =>
                    {
                        ListStudentStatus.Clear();
                        RefreshAnswerModeStatus(resp);

                        if (_timer != null && IsVisable == Visibility.Visible)
                        {
                            _timer.Start();
                        }
                    });
                    return;
                }
                else
                {
                    foreach (StudentStatus student in resp.studentStatusList)
                    {
                        // FirstStudentStatus is only set while it is still null, so the
                        // first-ranked student shown stays fixed until Active clears it.
                        if (student.raseOrder == "1")
                        {
                            DispatcherUtils.Invoke(() =>
                            {
                                if (FirstStudentStatus == null)
                                {
                                    FirstStudentStatus = student;
                                }

                                NoDataVisibility = Visibility.Collapsed;
                            });
                        }

                        CheckUserPortaitPath(student);
                    }

                    // Students ranked "1" or unranked are left out, and the rest are ordered
                    // numerically, so "10" sorts after "2".
                    List<StudentStatus> list = resp.studentStatusList.Where(o =>
                        {
                            return !string.IsNullOrEmpty(o.raseOrder) && o.raseOrder != "1";
                        }).OrderBy(o => int.Parse(o.raseOrder)).ToList();

                    BackRefreshStudentStatus(list);
                }
            }

            // Reached after a failed or empty fetch and after the merge path, so polling continues
            // while visible in either case.
            DispatcherUtils.Invoke(() =>
            {
                if (_timer != null && IsVisable == Visibility.Visible)
                {
                    _timer.Start();
                }
            });
        }

        //刷新抢答信息
        private void RefreshHandsUpInfos()
        {
            if (string.IsNullOrEmpty(_sessionId) || object.Equals("xmpp", _sessionId))
            {
                return;
            }

            if (_timer != null)
            {
                // Stop then Start restarts the three-second wait, so the next status poll comes a
                // full interval after this fetch.
                _timer.Stop();
                _timer.Start();
            }

            var req = new GetStudentRaiseReq { sessionId = _sessionId };
            // The result is handled in RefreshHandsUpInfoCallback.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetStudentRaiseReq, GetStudentRaiseResp>().GetJsonData(req, RefreshHandsUpInfoCallback);
        }

        //刷新抢答信息回调
        private void RefreshHandsUpInfoCallback(bool isSuccess, GetStudentRaiseResp resp, Exception arg3)
        {
            if (!isSuccess)
            {
                // Logs the server's resultMessage when the response carries one, otherwise the
                // exception.
                Log.Write(Log.LogType.Error, resp != null && resp.serverResult != null ? (object)resp.serverResult.resultMessage : arg3, "获取抢答信息接口出错了~", "");
                return;
            }

            DispatcherUtils.Invoke(() =>
            {
                int count = 0;
                lock (SyncRoot)
                {
                    count = _answerTimeList.Count;
                }

                // In IsAnweModel mode SeqNum is kept locally by Active, and EvaluateNum counts
                // recorded device presses instead of using the server's value.
                if (!TeacherCenterBootstrapper.TeacherContext.IsAnweModel)
                {
                    SeqNum = resp.seqNum;
                }

                CreateTime = resp.createTime;
                EvaluateNum = TeacherCenterBootstrapper.TeacherContext.IsAnweModel ? count.ToString() : resp.evaluateNum;
            });
        }

        private void HandsUpActionCallback(AnswerDeviceMessager parm)
        {
            // Only raise-hand device commands are recorded.
            if (parm.At != CommandType.RaiseHand)
            {
                return;
            }

            string userId = BusinessFactory.GetInstance().GetAnswerDeviceBusinessService().GetStudentIdByDeviceId(parm.DeviceId);

            lock (SyncRoot)
            {
                // Keeps only the first press received per user, so later presses by the same
                // student do not change their rank.
                AnswerInfoModel answerInfo = _answerTimeList.FirstOrDefault(o => object.Equals(o.UserId, userId));
                if (answerInfo == null)
                {
                    _answerTimeList.Add(new AnswerInfoModel { UserId = userId, AnswerTime = parm.AnswerTime });
                }
            }
        }

        public void Active(string sessionId)
        {
            //如果当前是展开状态且传递的sessionid为空的时候，不做其他处理
            if (IsVisable == Visibility.Visible && string.IsNullOrEmpty(sessionId))
            {
                // Setting the same value is a no-op, so this path neither resets state nor
                // restarts the timer.
                IsVisable = Visibility.Visible;
                return;
            }

            // Clears all ranking state before the new session so that earlier students and presses
            // are not carried over.
            FirstStudentStatus = null;
            ListStudentStatus.Clear();

            lock (SyncRoot)
            {
                _answerTimeList.Clear();
            }

            _sessionId = sessionId;
            //刷新抢答信息
            RefreshHandsUpInfos();

            // Becoming visible starts the timer through the IsVisable setter; if the panel is
            // already visible, polling continues through the timer's own restarts.
            IsVisable = Visibility.Visible;

            //如果没有传session,则将seqNum设置为1，并发送强制上指消息
            if (TeacherCenterBootstrapper.TeacherContext.IsAnweModel == false)
            {
                if (string.IsNullOrEmpty(sessionId))
                {
                    SeqNum = 1;
                    BusinessFactory.GetInstance().GeTeachControlMessageService().StartHandsUp();
                }
            }
            else
            {
                // Each activation in this mode increments SeqNum, then stops and restarts the
                // devices' raise-hand action.
                SeqNum = SeqNum + 1;
                var svc = BusinessFactory.GetInstance().GetAnswerDeviceService();
                svc.StopAction(CommandType.RaiseHand, false);
                svc.StartAction(CommandType.RaiseHand);
            }
        }

        public override void Dispose()
        {
            // Mirrors the constructor: the device action is stopped and the message registration
            // removed only in IsAnweModel mode.
            if (TeacherCenterBootstrapper.TeacherContext.IsAnweModel)
            {
                BusinessFactory.GetInstance().GetAnswerDeviceService().StopAction(CommandType.RaiseHand, false);
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister("AnswerDeviceMsg", this);
            }

            base.Dispose();

            if (_timer != null)
            {
                _timer.Stop();
                _timer.Elapsed -= timer_Tick;
                // With the timer nulled, the null checks in the tick and elsewhere skip any
                // further restarts.
                _timer = null;
            }
        }
        #endregion
    }
}
