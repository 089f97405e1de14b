/*
 * Backs a class seat table from which a teacher picks students whose screens are projected, and
 * keeps the picks in step with the projection service. GetStudents fetches the class list; its
 * callback builds SeatTable, fills the projection slots from GetSelectedStudents and starts a
 * 5-second polling loop that updates each student's online flag. Checking or unchecking a student
 * runs the check commands, which claim or free a slot in _selectedStudents and send start or stop
 * messages. The slot array is indexed by projection screen position, and a projection status
 * message rebuilds it from the shared user list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using System.Windows.Input;
using AddinService.Interface.Projection;
using AddinService.Message;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.Schoolbag.GetStudentStatus;
using RalmeNix.JsonModel.Topic.GetClassStudents;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Projection.Model;
using RalmeNix.Projection.Service;
using RalmeNix.Projection.Utils;
using RalmeNix.Projection.View;
using MelroRex.LaunchUtils;

namespace RalmeNix.Projection.ViewModel
{
    public class ProjectionStudentsViewModel : ViewModelBase
    {
        #region 私有字段

        /// <summary>
        /// Set while GetSelectedStudents rewrites isChecked flags, so the check and uncheck
        /// commands return at once instead of starting or cancelling projections for those changes.
        /// </summary>
        private bool _isChanging;

        /// <summary>
        /// 班级ID
        /// </summary>
        public string ClassId;

        /// <summary>
        /// 定时器
        /// </summary>
        private readonly Timer _time;

        /// <summary>
        /// 已选中的学生
        /// </summary>
        private readonly studentInfo[] _selectedStudents;

        /// <summary>
        /// 班级座位表纵向座位数
        /// </summary>
        private int _totalcolumn;

        /// <summary>
        /// 班级座位表横向座位数
        /// </summary>
        private int _totalrow;

        /// <summary>
        /// 学生是否都已经下线
        /// </summary>
        private bool _nobodyOnline;

        /// <summary>
        /// 班级座位表
        /// </summary>
        private ObservableCollection<groupInfo> _seatTable;

        /// <summary>
        /// 是否还有空位
        /// </summary>
        private bool _hasEmptySpot = true;

        /// <summary>
        /// 用户信息列表
        /// </summary>
        public Hashtable UserInfoList
        {
            get { return ContextService.AddInDataCtx.Status.UserInfoList; }
        }

        /// <summary>
        /// 是否还有空位
        /// </summary>
        public bool HasEmptySpot
        {
            get { return _hasEmptySpot; }
            set
            {
                _hasEmptySpot = value;
                RaisePropertyChanged("HasEmptySpot");
            }
        }

        /// <summary>
        /// 学生是否都已经下线
        /// </summary>
        public bool NobodyOnline
        {
            get { return _nobodyOnline; }
            set
            {
                _nobodyOnline = value;
                RaisePropertyChanged("NobodyOnline");
            }
        }
        

        /// <summary>
        /// 班级座位表
        /// </summary>
        public ObservableCollection<groupInfo> SeatTable
        {
            get { return _seatTable ?? (_seatTable = new ObservableCollection<groupInfo>()); }
            set
            {
                _seatTable = value;
                RaisePropertyChanged("SeatTable");
            }
        }

        

        /// <summary>
        /// 学生在线状态
        /// </summary>
        private List<StudentStatus> _studentStatusList = new List<StudentStatus>();

        public bool NeedFreshStudentStatus = true;
        
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public ProjectionStudentsViewModel()
        {
            if (ContextService.AddInDataCtx == null || ContextService.AddInDataCtx.VncInfo == null)
            {
                return;
            }

            ClassId = ContextService.AddInDataCtx.VncInfo.classId;

            _selectedStudents = new studentInfo[ProjectionPanel.DefaultMaxProjection];

            // AutoReset is off, so the timer fires once per Start; time_Elapsed calls Start again
            // at its end, so each poll waits 5 seconds after the previous one has finished.
            _time = new Timer(5000) {AutoReset = false};
            _time.Elapsed += time_Elapsed;

            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();

            // Any earlier registration of this instance for the message is removed before
            // GetSelectedStudents is registered, leaving this instance with one handler for
            // projection status changes.
            messanger.UnRegister(ProjectionMsg.MSG_PROJECTION_STATUS_CHANGED, this);
            messanger.Register(ProjectionMsg.MSG_PROJECTION_STATUS_CHANGED,
                GetSelectedStudents, this);
        }
        #endregion

        #region 绑定
        #region LoadCommand
        private ICommand _loadCommand;

        public ICommand LoadCommand
        {
            get { return _loadCommand ?? (_loadCommand = new RelayCommand(LoadCommandExecute)); }
        }

        /// <summary>
        /// Execute Method
        /// </summary>
        private void LoadCommandExecute()
        {
            // Only loads the class list; the seat table, slot array and status polling are all set
            // up from the request's callback.
            GetStudents();
        }
        #endregion

        private ICommand _stuCheckedCommand;

        private ICommand _stuUnCheckedCommand;

        /// <summary>
        /// 学生被选中时执行的操作
        /// </summary>
        public ICommand StuCheckedCommand
        {
            get { return _stuCheckedCommand ?? (_stuCheckedCommand = new RelayCommand<studentInfo>(StuCheckedCommandExecute)); }
        }

        private void StuCheckedCommandExecute(studentInfo student)
        {
            if (_isChanging)
            {
                return;
            }

            // If every slot is taken, GetFirstBlanks returns DefaultMaxProjection; nothing is
            // stored and no projection is started.
            int i = GetFirstBlanks();
            if (i < ProjectionPanel.DefaultMaxProjection)
            {
                // Stores the student at the lowest free slot index, and that index is also sent to
                // the projection service as the screen position; with slots [A, null, B, null] the
                // student goes to slot 1.
                _selectedStudents[i] = student;
                AddStudentProjection(student, i);
            }

            // Re-evaluated after the store, so filling the last free slot turns HasEmptySpot
            // false.
            HasEmptySpot = GetFirstBlanks() < ProjectionPanel.DefaultMaxProjection;
        }

        /// <summary>
        /// 学生未被选中时执行的操作
        /// </summary>
        public ICommand StuUnCheckedCommand
        {
            // The command built here is not kept in _stuUnCheckedCommand, so each read of the
            // property returns a new RelayCommand.
            get { return _stuUnCheckedCommand ?? new RelayCommand<studentInfo>(StuUnCheckedCommandExecute); }
        }

        private void StuUnCheckedCommandExecute(studentInfo student)
        {
            if (_isChanging)
            {
                return;
            }

            // If the student is not found, i ends at DefaultMaxProjection and nothing is cancelled.
            int i = 0;
            for (; i < ProjectionPanel.DefaultMaxProjection; i++)
            {
                // Matches by userId, not by reference, so an entry from GetSelectedStudents is
                // found even if it is another object with the same id.
                if (_selectedStudents != null
                    && _selectedStudents[i] != null
                    && _selectedStudents[i].userId == student.userId)
                {
                    _selectedStudents[i] = null;
                    break;
                }
            }

            if (i < ProjectionPanel.DefaultMaxProjection)
            {
                // The freed slot index is passed along, so the service stops the projection at the
                // screen position the student held.
                CancelStudentProjection(student.userId, i);
            }

            HasEmptySpot = GetFirstBlanks() < ProjectionPanel.DefaultMaxProjection;
        }
        #endregion

        #region 通用函数
        /// <summary>
        /// 获取已选择的学生人数
        /// </summary>
        public int GetProjectionCount()
        {
            // Counts filled slots but skips the one holding the current login user, so the
            // teacher's own screen is not counted as a projected student.
            int count = 0;
            for (int i = 0; i < ProjectionPanel.DefaultMaxProjection; i++)
            {
                if (_selectedStudents != null
                    && _selectedStudents[i] != null
                    && _selectedStudents[i].userId != ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// 获取班级在线状态的学生人数
        /// </summary>
        public int GetNeedRandomCountOnSeat()
        {
            // Counts statuses whose online value equals the string form of BooleanEnum.True and
            // caps the result at DefaultMaxProjection; with 7 students online and a cap of 4 it
            // returns 4, with 3 online it returns 3.
            int count = _studentStatusList.Count(student => student != null && student.online == EnumUtils.EnumToString(BooleanEnum.True));
            return count > ProjectionPanel.DefaultMaxProjection ? (int)ProjectionPanel.DefaultMaxProjection : count;
        }

        /// <summary>
        /// 随机选择学生
        /// </summary>
        public void RandomSelect(int selectedCount)
        {
            // A zero or negative count returns before any current selection is cleared.
            if (selectedCount <= 0)
            {
                return;
            }

            var studentIndexList = new List<int>();
            int i = 0;
            // Collects positions in _studentStatusList, not user ids, so the picks below are read
            // back through the same list.
            foreach (StudentStatus x in _studentStatusList)
            {
                if (x.online == EnumUtils.EnumToString(BooleanEnum.True))
                {
                    studentIndexList.Add(i);
                }
                i++;
            }

            var randomResults = new List<int>();
            int selected = 0;
            var random = new Random();

            // Draws without replacement: each picked index is removed, so no student is drawn
            // twice, and the loop ends early when fewer students are online than requested; with
            // online positions [0, 2, 5] and selectedCount 2 it might pick 2, then draw from [0,
            // 5].
            while (studentIndexList.Count > 0 && selected < selectedCount)
            {
                int index = random.Next(0, studentIndexList.Count);
                randomResults.Add(studentIndexList[index]);
                selected++;
                studentIndexList.RemoveAt(index);
            }

            // Unchecks current picks that were not drawn again, while drawn students who already
            // hold a slot keep their slot.
            ClearAllStudent(randomResults);

            foreach (var no in randomResults)
            {
                int index;
                if (!IsSelected(_studentStatusList[no].userId, out index))
                {
                    // SelectStudent only sets isChecked on the seat-table object; slot assignment
                    // comes from the check command or from GetSelectedStudents, not from here.
                    SelectStudent(_studentStatusList[no].userId, true);
                }
                else
                {
                    // A drawn student who is already projected keeps the same slot, and that slot
                    // index is broadcast as a reload message instead of starting a second
                    // projection.
                    CoreFactory.GetInstance()
                        .GetMessangerService()
                        .GetMessanger()
                        .NotifyColleagues(ProjectionMsg.MSG_PROJECTION_RELOAD, index);
                }
            }
        }

        /// <summary>
        /// 是否已选中学生
        /// </summary>
        private bool IsSelected(string studentId, out int position)
        {
            // Position stays -1 when the student holds no slot, and the first matching slot is
            // returned when the id occurs more than once.
            position = -1;
            for (int i = 0; i < ProjectionPanel.DefaultMaxProjection; i++)
            {
                if (_selectedStudents != null
                    && _selectedStudents[i] != null
                    && studentId == _selectedStudents[i].userId)
                {
                    position = i;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        ///     选择学生(显示选择框)
        /// </summary>
        private void SelectStudent(string studentId, bool select)
        {
            // Does nothing when the id is not in the seat table, for example a student absent from
            // the last class list.
            studentInfo student = FindStudent(studentId);
            if (student != null)
            {
                student.isChecked = select;
            }
        }

        /// <summary>
        /// 获取选中列表中的空位（快速投影）
        /// </summary>
        private int GetFirstBlanks()
        {
            // Returns the lowest empty slot index, or DefaultMaxProjection when all slots are
            // full, which is why callers compare the result against that bound.
            for (int i = 0; i < ProjectionPanel.DefaultMaxProjection; i++)
            {
                if (_selectedStudents[i] == null)
                {
                    return i;
                }
            }
            return (int)ProjectionPanel.DefaultMaxProjection;
        }

        /// <summary>
        /// 学生下线处理
        /// </summary>
        private void Offline(studentInfo student)
        {
            // Frees only the first slot holding this user and sends nothing to the projection
            // service; RefreshStudentsStatus calls it after unchecking a student who went offline.
            for (int i = 0; i < ProjectionPanel.DefaultMaxProjection; i++)
            {
                if (_selectedStudents != null
                    && _selectedStudents[i] != null
                    && _selectedStudents[i].userId == student.userId)
                {
                    _selectedStudents[i] = null;
                    return;
                }
            }
        }

        /// <summary>
        /// 取消已选中学生
        /// </summary>
        private void ClearAllStudent(List<int> randomResults)
        {
            for (int i = 0; i < ProjectionPanel.DefaultMaxProjection; i++)
            {
                // Slots holding the current login user are left alone, so random selection never
                // unchecks the teacher's own screen.
                if (_selectedStudents != null && _selectedStudents[i] != null && _selectedStudents[i].userId != ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount)
                {
                    bool found = false;

                    foreach (int r in randomResults)
                    {
                        // randomResults holds positions in _studentStatusList, so each position is
                        // turned into a userId before it is compared with the slot.
                        if (_studentStatusList[r].userId == _selectedStudents[i].userId)
                        {
                            found = true;
                            break;
                        }
                    }

                    if(!found)
                        SelectStudent(_selectedStudents[i].userId, false);
                }
            }
        }

        /// <summary>
        /// 获取客户端当前选择的学生列表
        /// </summary>
        private void GetSelectedStudents()
        {
            // Runs on the UI dispatcher because it changes isChecked on bound seat-table objects.
            DispatcherUtils.BeginInvoke(() =>
            {
                try
                {
                    lock (UserInfoList.SyncRoot)
                    {
                        if (UserInfoList == null) return;

                        _isChanging = true;

                        // Every slot is emptied and every previously checked student unchecked
                        // before the shared user list is read, so the array ends up mirroring that
                        // list exactly.
                        for (int i = 0; i < _selectedStudents.Length; i++)
                        {
                            var student = _selectedStudents[i];
                            if (student != null)
                            {
                                student.isChecked = false;
                            }
                            _selectedStudents[i] = null;
                        }

                        foreach (UserInfo userInfo in UserInfoList.Values)
                        {
                            if (userInfo.UserId == ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount)
                            {
                                // ScreenPosition becomes the slot index; the login user's own
                                // screen gets a fresh studentInfo with userType "3", which
                                // ClearAllSelection uses to leave it checked.
                                _selectedStudents[Convert.ToInt32(userInfo.ScreenPosition)] = new studentInfo()
                                {
                                    userId = userInfo.UserId,
                                    userType = "3"
                                };
                            }
                            else
                            {
                                // Users who are not in the current seat table are skipped and
                                // leave their slot empty.
                                studentInfo student = FindStudent(userInfo.UserId);
                                if (student != null)
                                {
                                    student.isChecked = true;
                                    _selectedStudents[Convert.ToInt32(userInfo.ScreenPosition)] = student;
                                }
                            }
                        }

                        _isChanging = false;
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while rebuilding, including a ScreenPosition outside the slot
                    // array, is written to the log and not rethrown.
                    Log.Write(Log.LogType.Error, ex.Message);
                }
            });
        }

        /// <summary>
        /// 获取班级的学生列表
        /// </summary>
        private void GetStudents()
        {
            // With no class id, which is the case when the constructor found no context data,
            // nothing is requested.
            if(string.IsNullOrEmpty(ClassId))
            {
                return;
            }

            AsyncInvokeUtils.Invoke(delegate
            {
                //获取班级学生列表
                BusinessLaunchCommonFactory.GetInstance()
                    .GetJsonDataService<GetClassStudentsReq, GetClassStudentsResp>()
                    .GetJsonData(new GetClassStudentsReq() { classId = ClassId }, GeStudentsCallback, true);
            });
        }

        /// <summary>
        /// 更新学生列表之后的回调
        /// </summary>
        private void GeStudentsCallback(bool isSuccess, GetClassStudentsResp resp, Exception ex)
        {
            // The table is cleared before the result is checked, so a failed or empty response
            // leaves an empty seat table.
            DispatcherUtils.Invoke(() => SeatTable.Clear());

            if(!isSuccess)
            {
                // Logs the server's message when a response object came back, and the exception's
                // stack trace otherwise.
                Log.Write(Log.LogType.Error, null != resp ? resp.serverResult.resultMessage : ex.StackTrace, "投影获取班级学生失败");
                return;
            }

            if (resp.studentInfoList.IsEmpty())
            {
                Log.Write(Log.LogType.Error, "班级无学生", "获取学生座位表失败");
                DispatcherUtils.Invoke(() => NobodyOnline = true);
                return;
            }

            _totalrow = resp.totalRow;
            _totalcolumn = resp.totalColumn;

            //生成座位表
            DispatcherUtils.Invoke(() =>
            {
                // Builds one groupInfo per column, each holding _totalrow entries in row order; a
                // cell with no matching student is stored as null, which keeps row positions
                // aligned across columns.
                for (int i = 0; i < _totalcolumn; i++)
                {
                    ObservableCollection<studentInfo> studentInfos = new ObservableCollection<studentInfo>();
                    for (int j = 0; j < _totalrow; j++)

                    {
                        var student = resp.studentInfoList.FirstOrDefault(o => Equals(o.column, i)
                           && Equals(o.row, j));
                        if (student != null)
                        {
                            if(_studentStatusList.IsNotEmpty())
                            {
                                StudentStatus status = _studentStatusList.FirstOrDefault(o => Equals(o.userId, student.userId));
                                if(status!=null)
                                {
                                    // The online flag comes from the last polled status list; on
                                    // the first load that list is still empty, so the flag stays
                                    // as received until the first poll.
                                    student.IsPadOnline = Equals(status.online, "1");
                                }
                            }
                        }
                        studentInfos.Add(student);
                    }
                    groupInfo groupInfo = new groupInfo();
                    groupInfo.groupNo = i.ToString();
                    groupInfo.studentInfoList = studentInfos;

                    SeatTable.Add(groupInfo);
                }
            });

            //生成没有座位的学生座位表
            IEnumerable<studentInfo> receivedTable = resp.studentInfoList.Where(studentInfo => studentInfo.row < 0 || studentInfo.column < 0);

            // Where returns a lazy sequence rather than an IList, so ToList makes a separate list
            // and the Remove calls below leave resp.studentInfoList untouched.
            IList<studentInfo> noSeatList = receivedTable as IList<studentInfo> ?? receivedTable.ToList();
            if(noSeatList.Count() == resp.studentInfoList.Count)
            {
                // When no student has a seat, the server grid is ignored and a grid is computed
                // from the student count instead.
                AutoSetTable(resp.studentInfoList);
            }
            else if (noSeatList.IsNotEmpty())
            {
                // Unseated students are added one per column in turn, so with 3 columns and 4 such
                // students they land in columns 0, 1, 2, 0, each at the end of its column.
                int iCol = 0;
                while(noSeatList.Any())
                {
                    studentInfo student = noSeatList.FirstOrDefault();
                    AppendNoSeatStudent(student, iCol);
                    iCol++;
                    if(iCol>= _totalcolumn)
                    {
                        iCol = 0;
                    }
                    noSeatList.Remove(student);
                }
            }

            // Slot reconstruction is queued after the seat table is built, because FindStudent can
            // only match students already in SeatTable.
            DispatcherUtils.BeginInvoke(GetSelectedStudents);
            // Called directly so the first status poll runs now, without waiting 5 seconds; that
            // call also starts the timer.
            time_Elapsed(_time, null);
        }

        /// <summary>
        ///     追加没有座位的学生
        /// </summary>
        private void AppendNoSeatStudent(studentInfo student, int iCol)
        {
            DispatcherUtils.Invoke(() => SeatTable[iCol].studentInfoList.Add(student));
        }

        /// <summary>
        /// 自动构建学生座位表
        /// </summary>
        private void AutoSetTable(List<studentInfo> studentInfoList)
        {
            if (studentInfoList == null)
            {
                return;
            }

            // Sorts the caller's list in place by userName with ordinal comparison, so the grid is
            // filled in name order.
            studentInfoList.Sort((x,y)=>string.CompareOrdinal(x.userName, y.userName));

            DispatcherUtils.Invoke(() => SeatTable.Clear());

            int iTotalCount = studentInfoList.Count; //学生总数

            // n is the smallest square side that fits everyone, and one column is dropped when n
            // rows of n-1 columns still fit; for 10 students n is 4 and 4*3 = 12 ≥ 10, giving 4
            // rows of 3 columns, and for 9 students it stays 3 by 3.
            int n = (int)Math.Ceiling(Math.Sqrt(iTotalCount));
            int iRow = n, iCol = n;

            if(n * (n - 1) >= iTotalCount)
            {
                iCol = n - 1; //总列数
            }

            if ((n - 1) * (n - 1) >= iTotalCount)
            {
                iRow = n - 1;
                iCol = n - 1; //总列数
            }

            // The column count is capped at 10 with rows = ceil(count / 10); for 150 students n is
            // 13, iCol would be 12, and the grid becomes 10 columns by 15 rows.
            if (iCol > 10)
            {
                iCol = 10;
                iRow = iTotalCount/10 + (iTotalCount%10 == 0 ? 0 : 1);
            }

            _totalrow = iRow;
            _totalcolumn = iCol;

            DispatcherUtils.Invoke(() =>
            {
                for (var i = 0; i < _totalcolumn; i++)
                {
                    var list = new ObservableCollection<studentInfo>();
                    for (var j = 0; j < _totalrow; j++)
                    {
                        // Fills row by row: with 3 columns, students 0, 1, 2 form row 0 across
                        // columns 0 to 2; cells past the student count are null.
                        var index = _totalcolumn * j + i;
                        list.Add(index < studentInfoList.Count ? studentInfoList[index] : null);
                    }
                    var group = new groupInfo
                    {
                        groupNo = i.ToString(),
                        studentInfoList = list
                    };
                    SeatTable.Add(group);
                }
            });
        }

        /// <summary>
        /// 定时器执行方法（查询学生在线状态）
        /// </summary>
        private void time_Elapsed(object sender, EventArgs e)
        {
            // When refreshing is turned off, the timer is still restarted, so polling resumes once
            // NeedFreshStudentStatus becomes true again.
            if (!NeedFreshStudentStatus)
            {
                _time.Start();
                return;
            }

            RefreshStudentsStatus();

            _time.Start();
        }

        /// <summary>
        /// 获取学生在线状态
        /// </summary>
        private void RefreshStudentsStatus(bool bRealTime = false)
        {
            if (!NeedFreshStudentStatus)
                return;

            List<StudentStatus> studentStatusList;
            // A failed call or an empty result leaves _studentStatusList and all flags as they
            // were.
            if (AddinService.Interface.CoreService.TeacherCenterFactory.PollingService.GetStudentStatus(out studentStatusList, bRealTime))
            {
                if (studentStatusList.IsNotEmpty())
                {
                    _studentStatusList = studentStatusList;

                    // All callers in this class use the default false; when bRealTime is true,
                    // only the list is stored and NobodyOnline is set to true without touching the
                    // seat table.
                    if (!bRealTime)
                    {
                        DispatcherUtils.Invoke(() =>
                        {
                            bool nobody = false;
                            foreach (StudentStatus studentStatus in _studentStatusList)
                            {
                                // The local nobody is set when any status is online, so
                                // NobodyOnline below ends up true only when no status reports "1".
                                bool online = Equals(studentStatus.online, "1");
                                if (online)
                                {
                                    nobody = true;
                                }
                                foreach (groupInfo groupInfo in SeatTable)
                                {
                                    if (groupInfo != null && groupInfo.studentInfoList.IsNotEmpty())
                                    {
                                        var student = groupInfo.studentInfoList.FirstOrDefault(o => o!=null && Equals(o.userId, studentStatus.userId));

                                        if (student != null)
                                        {
                                            // An unchanged flag stops the column search for this
                                            // status without touching the collection, so only
                                            // students whose flag changed are redrawn.
                                            if (online == student.IsPadOnline)
                                            {
                                                break;
                                            }

                                            //学生下线如果在投影列表里,取消投影
                                            if (student.isChecked && !online)
                                            {
                                                // A student who goes offline while projected is
                                                // unchecked and has the slot freed directly; no
                                                // shutdown message is sent from here.
                                                student.isChecked = false;
                                            
                                                Offline(student);
                                            }
                                            
                                            //移除再插入还原会自动刷新学生是否上线UI的显示
                                            var index = groupInfo.studentInfoList.IndexOf(student);
                                            groupInfo.studentInfoList.RemoveAt(index);
                                            student.IsPadOnline = online;
                                            groupInfo.studentInfoList.Insert(index, student);

                                            break;
                                        }
                                    }
                                }
                            }
                            NobodyOnline = !nobody;
                        });
                        return;
                    }
                    
                    DispatcherUtils.Invoke(() =>
                    {
                        NobodyOnline = true;
                    });
                }
            }
        }

        /// <summary>
        /// 重新生成投影
        /// </summary>
        private void AddStudentProjection(studentInfo student, int i)
        {
            // Returns silently when no projection factory is registered or its service is not a
            // ProjectionService, leaving the slot filled but with nothing started.
            IProjectionServiceFactory projectionServiceFactory =
                CoreFactory.GetInstance().GetServiceFactory<IProjectionServiceFactory>();

            if (projectionServiceFactory == null) return;

            ProjectionService projectionService = projectionServiceFactory.GetProjectionService() as ProjectionService;

            if (projectionService == null) return;

            // 更换投影目标列表时，给出协议头
            var msg1 = DataUtils.StringToBytes(student.userId + "_" + i);
            projectionService.ChangProjection(new SocketMsg()
            {
                Type = ControlMsgType.PrepareProjectionInt32,
                Content = msg1,
                Size = msg1.Length
            }, student.userId);

            var msg2 = DataUtils.StringToBytes(student.userId + "_" + student.studentName);
            projectionService.ChangProjection(new SocketMsg()
            {
                Type = ControlMsgType.UserNameInt32,
                Content = msg2,
                Size = msg2.Length
            }, student.userId);

            //统计学生投屏数上报平台
            AsyncInvokeUtils.Invoke(delegate
            {
                // Reports the projection with its slot as an unsigned index, off the calling
                // thread.
                BusinessFactory.GetInstance().GeTeachControlMessageService().AddSingleStudentProjection(student.userId, (uint)i);
            });
        }

        /// <summary>
        /// 取消投影
        /// </summary>
        private static void CancelStudentProjection(string userId, int i)
        {
            // Like AddStudentProjection it returns silently without the service; the slot has
            // already been freed by the caller either way.
            IProjectionServiceFactory projectionServiceFactory =
                 CoreFactory.GetInstance().GetServiceFactory<IProjectionServiceFactory>();

            if (projectionServiceFactory == null)
                return;

            ProjectionService projectionService = projectionServiceFactory.GetProjectionService() as ProjectionService;

			if (projectionService == null)
				return;

            // Sends the shutdown message with the same userId_slot payload as the prepare message,
            // then asks the service to cancel the projection at that slot.
            var msg1 = DataUtils.StringToBytes(userId + "_" + i);
            projectionService.ChangProjection(new SocketMsg()
            {
                Type = ControlMsgType.ShutdownProjectionInt32,
                Content = msg1,
                Size = msg1.Length
            }, userId);

            projectionService.CancelStudentProjection(userId, i);
        }

        /// <summary>
        /// 清除所有已选中学生
        /// </summary>
        public void ClearAllSelection()
        {
            // Only clears isChecked on students, skipping the userType "3" entry for the login
            // user; slots are freed by whatever reacts to those isChecked changes, not by this
            // loop.
            for (int i = 0; i < ProjectionPanel.DefaultMaxProjection; i++)
            {
                studentInfo student = _selectedStudents[i];

                if (student != null && student.userType != "3")
                {
                    student.isChecked = false;
                }
            }
        }

        /// <summary>
        /// 查找学生
        /// </summary>
        private studentInfo FindStudent(string userId)
        {
            // Searches columns in SeatTable order and returns the first match, skipping null
            // cells; null when the id is not seated.
            foreach (groupInfo groupInfo in SeatTable)
            {
                if (groupInfo != null)
                {
                    if (groupInfo.studentInfoList.IsNotEmpty())
                    {
                        studentInfo student =
                            groupInfo.studentInfoList.FirstOrDefault(o => o != null && Equals(o.userId, userId));
                        if (student != null)
                        {
                            return student;
                        }
                    }
                }
            }
            return null;
        }
        #endregion
        #region 销毁
        public override void Dispose()
        {
            // Stops the polling timer before the base cleanup.
            _time.Stop();
            base.Dispose();
        }
        #endregion
    }
}
