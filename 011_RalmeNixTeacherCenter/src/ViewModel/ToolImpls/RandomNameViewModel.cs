/*
 * Runs a random roll-call tool that fetches the class's student statuses and draws students into
 * the bound StudentStatuses collection. It keeps a full list of eligible students and a shrinking
 * pool of students not yet picked. While a draw runs, a 150 ms timer reshuffles the shown names;
 * when the user stops it, a second 150 ms timer plays a short zoom sequence and makes the final
 * pick. Start moves RandomNameState through Init, Running, RunnedOnce and RunnedAll, and refills
 * the pool when it can no longer supply the requested count. Init attaches the timer handlers each
 * time Visibility turns Visible, and WindowClose detaches them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using AddinService.Enum;
using AddinService.Interface.BusinessCommon;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Projection.Service;
using AddinService.Message;
using NorteTra.AiPlayer.AvCore;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.JsonModel.Schoolbag.GetStudentStatus;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TeacherCenter.Enum;
using RalmeNix.TeacherCenter.View.ToolImpls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;

namespace RalmeNix.TeacherCenter.ViewModel.ToolImpls
{
    public class RandomNameViewModel:ViewModelBase
    {
        /// <summary>
        /// The view this model drives directly: its popups are closed and AdjustViewPosition is
        /// called on it when the slot count or full-screen mode changes.
        /// </summary>
        private readonly RandomNameView _view;

        public RandomNameViewModel(RandomNameView view)
        {
            _view = view;
            // The audio player starts in audio mode with initial volume 0; SetMute raises it to 5
            // only while voice is on.
            _audioImpl = new AvImpl();
            _audioImpl.SetAudioMode();
            _audioImpl.InitVol = 0;
            // Both timers tick every 150 ms: _timer reshuffles names while a draw spins, and
            // _timerChangeSize drives the stop sequence. Neither has a Tick handler until Init
            // attaches one.
            _timer= new DispatcherTimer {Interval = new TimeSpan(0, 0, 0, 0, 150)};
            _timerChangeSize = new DispatcherTimer {Interval = new TimeSpan(0, 0, 0, 0, 150)};

        }
        #region Binding Property
        /// <summary>
        /// Upper bound for the selectable slot count: the eligible student count capped at 30, set
        /// in GetStudentList.
        /// </summary>
        public int MaxNumb
        {
            get { return _maxNumb; }
            set
            {
                _maxNumb = value;
                base.RaisePropertyChanged(() => this.MaxNumb);
            }
        }
        public string AudioPath
        {
            // Built lazily from the application path on first read; a value assigned before that
            // read is kept as is.
            get { return _audioPath ?? (_audioPath = AppUtils.GetAppPath()+@"Sounds\rollcall.wav"); }
            set { _audioPath = value; }
        }
        public RandomNameStateEnum RandomNameState
        {
            get { return _randomNameState; }
            set
            {
                // Equal values return early, so setting the same state raises no change
                // notification.
                if (_randomNameState == value)
                {
                    return;
                }
                _randomNameState = value;

                base.RaisePropertyChanged(() => this.RandomNameState);
            }
        }
        public System.Collections.ObjectModel.ObservableCollection<StudentStatus> StudentStatuses
        {
            get
            {
                // Lazily creates an empty collection so bindings and the many Clear calls never
                // see null; the setter replaces it and notifies.
                if (null == _studentStatuses)
                {
                    _studentStatuses = new System.Collections.ObjectModel.ObservableCollection<StudentStatus>();
                }

                return _studentStatuses;
            }
            set
            {
                _studentStatuses = value;

                base.RaisePropertyChanged(() => this.StudentStatuses);
            }
        }

        public bool IsFullScreen
        {
            get { return _isFullScreen; }
            set
            {
                if (Equals(_isFullScreen, value))
                {
                    return;
                }
                _isFullScreen = value;

                base.RaisePropertyChanged(() => this.IsFullScreen);
                // The view is repositioned only after an actual change, because equal values
                // return above.
                _view.AdjustViewPosition();
            }
        }

        public bool EnableButton
        {
            get { return _enableButton; }
            set
            {
                _enableButton = value;

                base.RaisePropertyChanged(() => this.EnableButton);
            }
        }

        public bool IsVoiceOn
        {
            get { return _isVoiceOn; }
            set
            {
                if (Equals(_isVoiceOn, value))
                {
                    return;
                }
                _isVoiceOn = value;
                base.RaisePropertyChanged(() => this.IsVoiceOn);
            }
        }

        public bool IsWholeClassRandom
        {
            get { return _isWholeClassRandom; }
            set
            {
                if (Equals(_isWholeClassRandom, value))
                {
                    return;
                }
                _isWholeClassRandom = value;
                base.RaisePropertyChanged(() => this.IsWholeClassRandom);
            }
        }

        /// <summary>
        /// Number of slots one draw fills; each slot holds either a picked student or a placeholder
        /// whose userId is "-1".
        /// </summary>
        public int RandomNumbs
        {
            get { return _randomNumbs; }
            set
            {
                if (Equals(_randomNumbs, value))
                {
                    return;
                }
                // The new count is broadcast to other colleagues before the backing field is
                // updated; the view is then repositioned for the new number of slots.
                CoreFactory.GetInstance().GetMessangerService().GetMessanger()
                        .NotifyColleagues(RandomMsg.MSG_RANDOMNUMCHANGED,value); ;

                _randomNumbs = value;

                _view.AdjustViewPosition();

                base.RaisePropertyChanged(() => this.RandomNumbs);
            }
        }

        public bool IsZoom
        {
            get { return _isZoom; }
            set
            {
                if (Equals(_isZoom, value))
                {
                    return;
                }
                _isZoom = value;
                base.RaisePropertyChanged(() => this.IsZoom);
            }
        }

        public bool IsRunning
        {
            get { return _isRunning; }
            set
            {
                if (Equals(_isRunning, value))
                {
                    return;
                }
                _isRunning = value;
                base.RaisePropertyChanged(() => this.IsRunning);
            }
        }

        public bool IsStartEnable
        {
            get { return _isStartEnable; }
            set
            {
                if (Equals(_isStartEnable, value))
                {
                    return;
                }
                _isStartEnable = value;
                base.RaisePropertyChanged(()=>this.IsStartEnable);
            }
        }

        public string StartContent
        {
            get { return _startContent; }
            set
            {
                if (Equals(_startContent, value))
                {
                    return;
                }
                _startContent = value;
                base.RaisePropertyChanged(() => this.StartContent);
            }
        }

        public System.Windows.Visibility Visibility
        {
            get { return _visibility; }
            set
            {
                if (object.Equals(_visibility, value))
                {
                    return;
                }
                _visibility = value;
                this.RaisePropertyChanged(() => this.Visibility);

                // Every transition to Visible re-runs Init, which resets the state and fetches a
                // fresh student list; WindowClose sets Collapsed, so the next show starts over.
                if (_visibility == Visibility.Visible)
                {
                    Init();
                }

            }
        }
        #endregion

        #region Binding Command
        public ICommand RandomNumbsCommand
        {
            get { return _randomNumbsCommand ?? (_randomNumbsCommand = new RelayCommand<int>(RandomNumbsCommand_OnExecute));}
        }

        /// <summary>
        /// Choosing a new count discards the shown result and fills the grid with placeholders. For
        /// example, choosing 3 while 2 students remain in the pool refills the pool from the full
        /// list, since 3 &gt; 2.
        /// </summary>
        private void RandomNumbsCommand_OnExecute(int iRandomNum)
        {
            if (RandomNumbs == iRandomNum)
            {
                return;
            }
            RandomNumbs = iRandomNum;
            // A count above 1 turns full screen on, which also repositions the view through the
            // IsFullScreen setter.
            if (RandomNumbs > 1)
            { 
                IsFullScreen = true; 
            }
            IsRunning = false;
            StudentStatuses.Clear();
            for(var xi=0;xi<RandomNumbs;xi++)
            {
                // A userId of "-1" marks an empty slot; StudentClickCommand ignores clicks on it.
                var aStudent = new StudentStatus{ userId = "-1" };
                StudentStatuses.Add(aStudent);
            }
            //关闭弹出框
            if (_view.PopSetting1.IsOpen)
            {
                _view.PopSetting1.IsOpen = false;
            }
            if (_view.PopSetting2.IsOpen)
            {
                _view.PopSetting2.IsOpen = false;
            }
            //重新设置随机学生
            if (RandomNumbs > _listStudentsUnNamed.Count)
            {
                // The pool is refilled only when it cannot fill every slot; otherwise students
                // already picked in this round stay excluded.
                _listStudentsUnNamed.Clear();
                _listStudentsUnNamed.AddRange(_listStudents);
            }
        }
        public ICommand IsWholeClassRandomCommand
        {
            get
            {
                return _isWholeClassRandomCommand ?? (_isWholeClassRandomCommand = new RelayCommand<bool>(IsWholeClassRandomCommand_OnExecute));
            }
        }

        /// <summary>
        /// Switching between whole-class and online-only resets to one placeholder slot and
        /// refetches with init false, so both lists are rebuilt but no draw starts automatically.
        /// </summary>
        private void IsWholeClassRandomCommand_OnExecute(bool wholeClassRandom)
        {
            if (wholeClassRandom == IsWholeClassRandom)
            {
                return;
            }
            IsWholeClassRandom = wholeClassRandom;
            StudentStatuses.Clear();
            IsRunning = false;
            RandomNumbs = 1;
            for (var xi = 0; xi < RandomNumbs; xi++)
            {
                var aStudent = new StudentStatus { userId = "-1" };
                StudentStatuses.Add(aStudent);
            }
            GetStudentList(false);
        }
        public ICommand IsVoiceOnCommand
        {
            get
            {
                return _isVoiceOnCommand ?? (_isVoiceOnCommand = new RelayCommand<bool>(IsVoiceOnCommand_OnExecute));
            }
        }

        /// <summary>
        /// Turning voice on before any draw has started plays the sound at once; in any other
        /// state, and when turning voice off, only the volume changes between 5 and 0.
        /// </summary>
        private void IsVoiceOnCommand_OnExecute(bool bVoiceOn)
        {
            if (IsVoiceOn == bVoiceOn)
            {
                return;
            }
            IsVoiceOn = bVoiceOn;
            if (IsVoiceOn&&RandomNameState==RandomNameStateEnum.Init)
            {
                Play();
                return;
            }
            SetMute();
        }

        public ICommand StudentClickCommand
        {
            get { return _studentClickCommand??(_studentClickCommand=new RelayCommand<StudentStatus>(StudentClickCommand_OnExecute));}
        }

        private void StudentClickCommand_OnExecute(StudentStatus student)
        {
            // Placeholder slots carry userId "-1" and do nothing when clicked.
            if(student.userId.Equals("-1"))
            {
                return;
            }
            // A student whose online flag is "0" cannot be projected; a message is shown instead.
            if(student.online=="0")
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TeacherCenter_StudentOutLine"), "", ShowModes.OkHide);
                return;
            }
            // Projection is offered only after a draw has finished, so clicks during Init or
            // Running do nothing. The limit of four concurrent projections is checked first, and
            // the tool closes after the projection starts.
            if (RandomNameState == RandomNameStateEnum.RunnedAll || RandomNameState == RandomNameStateEnum.RunnedOnce)
            {
                var projectionService = ProjectionFactory.GetProjectionService();
                if (projectionService.GetProjectionCount() >= 4)
                {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TeacherCenter_ProjectionFull"), "", ShowModes.OkHide);
                    return;
                }
                projectionService.StartNoSubmitProjection(student.userId,student.userName);
                WindowClose();
            }
            

        }
        public ICommand StartCommand
        {
            get { return _startCommand ?? (_startCommand = new RelayCommand(StartCommand_OnExecute)); }
        }

        private void StartCommand_OnExecute()
        {
            // The button stays disabled until the next tick of either timer sets IsStartEnable
            // back to true.
            IsStartEnable = false;
           
            Start();
        }

        public ICommand FullScreenCommand
        {
            get { return _fullScreenCommand ?? (_fullScreenCommand = new RelayCommand(FullScreenCommand_OnExecute)); }
        }

        private void FullScreenCommand_OnExecute()
        {
            // Toggling full screen also resets the grid to a single placeholder slot, clears
            // IsRunning and turns EnableButton off.
            IsFullScreen = !IsFullScreen;
            StudentStatuses.Clear();
            IsRunning = false;
            RandomNumbs = 1;
            EnableButton = false;
            for (var xi = 0; xi < RandomNumbs; xi++)
            {
                var aStudent = new StudentStatus { userId = "-1" };
                StudentStatuses.Add(aStudent);
            }
        }

        public ICommand CloseCommand
        {
            get{return _closeCommand??(_closeCommand=new RelayCommand(CloseCommand_OnExecute));}
        }

        private void CloseCommand_OnExecute()
        {
            WindowClose();
        }

        public ICommand StudentCommentCommand
        {
            get { return _studentCommentCommand ?? (_studentCommentCommand = new RelayCommand<FrameworkElement>(StudentCommentCommand_OnExecute)); }
        }

        private void StudentCommentCommand_OnExecute(FrameworkElement sender)
        {
            // The whole current result list reaches the comment detail handler through the
            // sender's Tag, together with the element itself.
            sender.Tag = StudentStatuses;
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                    TeachCenterBookMsg.MSG_STUDENTCOMMENTDETAIL,sender);
        }

        #endregion

        /// <summary>
        ///     窗体初始化
        /// </summary>
        public void Init()

        {
            // The tool works only in the schoolbag teaching model; in any other model Init leaves
            // timers, state and data untouched.
            if (TeacherCenterBootstrapper.TeacherContext.TeachModel != TeachModel.Schoolbag)
            {
                return;
            }
            // Removing before adding leaves exactly one handler per timer no matter how often Init
            // runs; WindowClose removes them again.
            _timer.Tick -= new EventHandler(randomTimer_Tick);
            _timer.Tick += new EventHandler(randomTimer_Tick);
            _timer.IsEnabled = false;
            _timerChangeSize.Tick -= new EventHandler(timerChangeSizer_Tick);
            _timerChangeSize.Tick += new EventHandler(timerChangeSizer_Tick);
            _timerChangeSize.IsEnabled = false;
            StartContent = LanguageFactory.GetStringByKey("TeacherCenter_CalcStart");
            //开始初始化
            _randomNameState = RandomNameStateEnum.Init;
            EnableButton = true;
            //加载数据
            GetStudentList(true);
        }

        public override void Dispose()
        {
            // WindowClose stops the sound and unhooks the timers before the audio player is closed
            // and the base class disposes.
            WindowClose();
            _audioImpl.Close(0);
            base.Dispose();
        }

        #region Methods

        /// <summary>
        /// Requests the statuses for the current class and schedule. The callback then prepares
        /// portrait cache paths, rebuilds both student lists and clamps the slot count. On the
        /// first load of a visible window it also starts a draw. init is true only when called from
        /// Init.
        /// </summary>
        private void GetStudentList(bool init)
        {
            var classId = TeacherCenterBootstrapper.TeacherContext.VncInfo.classId;
            var curriculumId = TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.scheduleId;

            var req = new GetStudentStatusReq
            {
                classId = classId,
                curriculumId = curriculumId
            };

            BusinessLaunchCommonFactory.GetInstance()
                                       .GetJsonDataService<GetStudentStatusReq, GetStudentStatusResp>()
                                       .GetJsonData(req, (b, resp, arg3) =>
                                                         {
                                                             // A failed request or a missing list leaves the
                                                             // lists, count and buttons as they were.
                                                             if (!b||resp == null || null == resp.studentStatusList)
                                                             {
                                                                 return;
                                                             }
                                                             // Records whether anyone is online; below, this is
                                                             // used to fall back to whole-class mode on the first
                                                             // load.
                                                             var haveOnlineStudent = false;
                                                             foreach (var studentStatus in resp.studentStatusList)
                                                             {
                                                                 if (studentStatus.online == "1") haveOnlineStudent = true;
                                                                 if (!string.IsNullOrEmpty(studentStatus.portaitFile))
                                                                 {
                                                                     // The portrait id or relative path is replaced with
                                                                     // a full server URI, and the local cache path is
                                                                     // derived from that value under the temp data
                                                                     // folder.
                                                                     studentStatus.portaitFile =
                                                                             ServerUriService.
                                                                                     GetServerUriByRelativePathOrFileId(
                                                                                         studentStatus.portaitFile);

                                                                     studentStatus.LocalUserHead =
                                                                             CreateLocalUserHead(studentStatus);

                                                                     // A missing cached file is marked for download. A
                                                                     // cached file of 10 bytes or less is treated as
                                                                     // unusable, so the download targets a fresh
                                                                     // GUID-named path instead of that file.
                                                                     if (!FileUtils.Exists(studentStatus.LocalUserHead))
                                                                     {
                                                                         studentStatus.NeedDownloadHead = true;
                                                                     }
                                                                     else if (FileUtils.GetFileSize(
                                                                             studentStatus.LocalUserHead) <= 10)
                                                                     {
                                                                         studentStatus.LocalUserHead = CreateLocalUserHead(studentStatus, true);
                                                                         studentStatus.NeedDownloadHead = true;
                                                                     }
                                                                 }
                                                                 else
                                                                 {
                                                                     studentStatus.NeedDownloadHead = false;
                                                                 }
                                                             }
                                                             // On the first load in online-only mode with nobody
                                                             // online, the tool switches to whole-class mode so
                                                             // there is still someone to draw.
                                                             if (init&& !IsWholeClassRandom&&!haveOnlineStudent)
                                                             {
                                                                 IsWholeClassRandom = true;
                                                             }
                                                             // Answer mode forces whole-class mode on every load,
                                                             // not only the first.
                                                             if (TeacherCenterBootstrapper.TeacherContext.SystemConfig.TeachConfig.
                                                                     IsAnswerMode)
                                                             {
                                                                 IsWholeClassRandom = true;
                                                             }
                                                             if (IsWholeClassRandom)
                                                             {
                                                                 // The full list and the pool are built as two
                                                                 // separate lists, so removing picked students from
                                                                 // the pool leaves _listStudents intact.
                                                                 _listStudents =
                                                                         resp.studentStatusList.ToList(); ;
                                                                 _listStudentsUnNamed = resp.studentStatusList.ToList();
                                                             }
                                                             else
                                                             {
                                                                 // Online-only mode keeps only students whose online
                                                                 // flag is "1".
                                                                 _listStudents =
                                                                         resp.studentStatusList.Where(o=>o.online=="1").ToList(); ;
                                                                 _listStudentsUnNamed =
                                                                         resp.studentStatusList.Where(o => o.online == "1").ToList();
                                                             }
                                                            
                                                             IsStartEnable = _listStudents.Count > 0;
                                                             // For example, 42 eligible students give MaxNumb 30
                                                             // and 7 give 7; none gives 0, and the line above has
                                                             // then already disabled the start button.
                                                             MaxNumb = _listStudents.Count > 30 ? 30 : _listStudents.Count;

                                                             // On the first load the count becomes 0 when nobody
                                                             // is eligible, and 1 when it was unset or above the
                                                             // new maximum; otherwise the previous choice is
                                                             // kept.
                                                             if (init)
                                                             {
                                                                 //初始化随机人数                                                                
                                                                 if (MaxNumb <=0 )
                                                                 {
                                                                     RandomNumbs = 0;
                                                                 }
                                                                 else if(RandomNumbs==0)
                                                                 {
                                                                     RandomNumbs = 1;
                                                                 }
                                                                 else if (RandomNumbs > MaxNumb)
                                                                 {
                                                                     RandomNumbs = 1;
                                                                 }
                                                                 
                                                             }
                                                             else
                                                             {
                                                                 //检查是否可以点名人数
                                                                 if (RandomNumbs > MaxNumb)
                                                                 {
                                                                     // On reloads an oversized count drops to one below
                                                                     // the maximum: MaxNumb 5 with RandomNumbs 8 gives 4.
                                                                     // A zero count becomes 1 in the branch below.
                                                                     RandomNumbs = MaxNumb-1;
                                                                 }
                                                             else if(RandomNumbs==0)
                                                                 {
                                                                     RandomNumbs = 1;
                                                                 }
                                                             }
                                                             // Showing the window with eligible students starts
                                                             // spinning at once. The start button is disabled,
                                                             // portrait downloads begin on a 10 ms timer, and
                                                             // Start moves the state from Init to Running.
                                                             if (init && IsStartEnable && Visibility == Visibility.Visible)
                                                             {
                                                                 IsStartEnable = false;
                                                                 _timer.IsEnabled = true;
                                                                 if (_dlTimer == null)
                                                                 {
                                                                     // The download timer is created once with AutoReset
                                                                     // false, so each start triggers a single download
                                                                     // pass; later loads reuse the same timer.
                                                                     _dlTimer = new System.Timers.Timer(10);
                                                                     _dlTimer.Elapsed += new ElapsedEventHandler(DownLoadUserHead);
                                                                     _dlTimer.AutoReset = false;
                                                                     _dlTimer.Enabled=true;
                                                                 }
                                                                 else
                                                                 {
                                                                     _dlTimer.Enabled = true;
                                                                 }
                                                                 _dlTimer.Start();
                                                                 Start();
                                                             }

                                                         }, true);
        }

        /// <summary>
        /// Runs on the System.Timers.Timer thread rather than the UI thread. It downloads each
        /// flagged portrait synchronously, one after another, to that student's LocalUserHead path.
        /// </summary>
        private void DownLoadUserHead(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            foreach (var studentStatus in _listStudents)
            {
                if (!string.IsNullOrEmpty(studentStatus.portaitFile) && studentStatus.NeedDownloadHead)
                {
                    var headfile = ServerUriService.GetServerUriByRelativePathOrFileId(studentStatus.portaitFile);
                    BusinessFactory.GetInstance()
                        .GetDownloadService()
                        .DownFileSync(headfile, studentStatus.LocalUserHead, null, null, null);
                }

            }
            if (_dlTimer != null)
            {
                _dlTimer.Stop();
            }
        }

        /// <summary>
        /// Builds the cache path under TEMP_DATA_PATH from the portrait's file name. When newName
        /// is true it uses a new GUID plus the portrait's extension instead, so each such call
        /// yields a different path.
        /// </summary>
        private string CreateLocalUserHead(StudentStatus student,  bool newName = false)
        {
            var ext = FileUtils.GetFileExt(student.portaitFile);
            var name = FileUtils.GetFileName(student.portaitFile);
            var localfilePath = SystemConstValue.TEMP_DATA_PATH
                                            + "\\"
                                            + (newName ? Guid.NewGuid()+ext : name);
            return localfilePath;
        }

        /// <summary>
        /// Handles each tick of the stop sequence. The tick at count 0 makes the final pick. Ticks
        /// at counts 0 to 5 then set IsZoom to true, false, true, false, true, false, and the count
        /// reaching 6 ends the sequence after about 900 ms.
        /// </summary>
        private void timerChangeSizer_Tick(object sender, EventArgs e)
        {
            if (_isChangeCount == 0)
            {
                getRandomStudent();
            }
            // In full screen with a count other than 1 there is no zoom: the count jumps straight
            // to 6, and the sequence ends on its first tick right after the pick.
            if (IsFullScreen && RandomNumbs != 1 )
            {
                _isChangeCount = 6;
            }
            else
            {
                IsZoom = _isChangeCount%2==0;
                
                _isChangeCount++;
            }
            
            if (_isChangeCount >= 6)
            {
                _timerChangeSize.Stop();
                _isChangeCount = 0;
                // SetSeletedImage with Running sets IsRunning and EnableButton to true to present
                // the final result.
                SetSeletedImage(RandomNameStateEnum.Running);
                if(_listStudentsUnNamed.Count>0)
                {

                    // The picked students leave the pool, and their ids and names go to the teach
                    // control service; with an empty pool nothing is removed or sent. Shown
                    // userIds must be distinct here, since Dictionary.Add throws on a repeated
                    // key.
                    var kv = new Dictionary<string, string>();
                    foreach (var studentStatus in StudentStatuses)
                    {
                        kv.Add(studentStatus.userId, studentStatus.userName);
                        _listStudentsUnNamed.Remove(studentStatus);
                    }
                    BusinessFactory.GetInstance().GeTeachControlMessageService().RandomName(kv);
                }
            }
            // Every tick re-enables the start button, including each tick of the stop sequence.
            IsStartEnable = true;
        }
        private void randomTimer_Tick(object sender, EventArgs e)
        {
            // Each tick of the spinning timer shows a new random set. When the audio player
            // reports play state 3 or 4, the sound is stopped and played again; other states leave
            // playback alone.
            getRandomStudent();
            var state = _audioImpl.GetPlayState();
            if (state == 3 || state == 4)
            {
                try
                {
                    // The stop call goes through DispatcherUtils, and any exception is only
                    // written to the console, so Play still runs after a failed stop.
                    DispatcherUtils.Invoke(() => _audioImpl.Stop(0));
                }
                catch (Exception exception)
                {
                    Console.WriteLine(@"ex:" + exception);
                }

                Play();
            }
            IsStartEnable = true;
        }
        /// <summary>
        /// Draws RandomNumbs students from a copy of the pool, so the pool itself is unchanged;
        /// only the stop sequence removes picks from it. Each drawn student leaves the copy, which
        /// stops it from being drawn twice in one set.
        /// </summary>
        private void getRandomStudent()
        {
            var ran = new Random();
            StudentStatuses.Clear();
            var randomlist = new List<StudentStatus>();
            foreach (var studentStatus in _listStudentsUnNamed)
            {
                randomlist.Add(studentStatus);
            }
            for (var i = 0; i < RandomNumbs; i++)
            {
                var guid = randomlist.Count;
                if (guid < 0)
                {
                    guid = 0;
                }
                // Random.Next(0, n) returns 0 to n-1, and 0 when n is 0. Once the copy runs out,
                // the indexer below throws, the error is logged and that slot stays empty: a pool
                // of 3 with RandomNumbs 5 shows 3 students and logs two errors.
                var ri = ran.Next(0,guid); 
                try
                {
                   
                    if (ri < 0)
                    {
                        ri = 0;
                    }
                    var student = randomlist[ri];
                    // A student already shown is not counted; i is decremented so the same slot is
                    // drawn again.
                    if (StudentStatuses.Contains(student))
                    {
                        i--;
                        continue;
                    }
                    randomlist.Remove(student);
                    StudentStatuses.Add(student);
                }
                catch (Exception e)
                {
                    Log.Write(Log.LogType.Error, @"随机点名出错：" + e,
                              "ran:" + ri + ",list count:" + _listStudentsUnNamed.Count);
                }
            }
          
        }
        /// <summary>
        /// Stops the sound, hides the tool, and detaches and stops both timers; Init reattaches
        /// them the next time the view becomes visible.
        /// </summary>
        private void WindowClose()
        {
            try
            {
                DispatcherUtils.Invoke(() => _audioImpl.Stop(0));
            }
            catch (Exception exception)
            {
                Console.WriteLine(@"ex:"+exception);
            }
            
            IsRunning = false;
            Visibility = Visibility.Collapsed;
            if (null != _timer)
            {
                _timer.Tick -= new EventHandler(randomTimer_Tick);
                _timer.Stop();

            }
            if (null!= _timerChangeSize)
            {
                _timerChangeSize.Tick -= new EventHandler(timerChangeSizer_Tick);
                _timerChangeSize.Stop();
            }
        }

        /// <summary>
        /// Handles one press of the start/stop button. Init, RunnedOnce and RunnedAll begin
        /// spinning and set Running, while Running stops spinning and hands over to the stop
        /// sequence.
        /// </summary>
        private void Start()
        {
            // When the pool holds fewer students than the count, the state is forced to RunnedAll
            // before the switch, so that branch refills the pool and starts spinning; for example,
            // 2 left with a count of 3 refills from the full list.
            if (RandomNumbs > _listStudentsUnNamed.Count)
            {
                RandomNameState = RandomNameStateEnum.RunnedAll;
            }
            switch (RandomNameState)
            {
                case RandomNameStateEnum.Running:

                    StartContent = LanguageFactory.GetStringByKey("TeacherCenter_CalcStart");

                    // The pool size before the final pick decides the next press: pool 5 with
                    // count 2 gives RunnedOnce, while pool 2 with count 2 gives RunnedAll, which
                    // refills the pool on the next start.
                    if (_listStudentsUnNamed.Count > RandomNumbs)
                    {
                        RandomNameState = RandomNameStateEnum.RunnedOnce;
                    }
                    else
                    {
                        RandomNameState = RandomNameStateEnum.RunnedAll;
                    }
                    _timer.Stop();
                    // The zoom timer makes the final pick, so the shown names change once more
                    // after this branch.
                    _timerChangeSize.Start();
                    try
                    {
                        DispatcherUtils.Invoke(() => _audioImpl.Stop(0));
                    }
                    catch (Exception exception)
                    {
                        Console.WriteLine(@"ex:" + exception);
                    }
                    //停止
                    break;
                case RandomNameStateEnum.RunnedOnce:
                    // A non-Running state here makes SetSeletedImage clear IsRunning and
                    // EnableButton while the names spin.
                    SetSeletedImage(RandomNameState);
                    StartContent = LanguageFactory.GetStringByKey("GlobalLanguage_Stop");
                    RandomNameState = RandomNameStateEnum.Running;
                    _timer.Start();
                    Play();
                    break;
                // Starting a new round after the pool was used up puts every eligible student back
                // into the pool.
                case RandomNameStateEnum.RunnedAll:
                    SetSeletedImage(RandomNameState);
                    StartContent = LanguageFactory.GetStringByKey("GlobalLanguage_Stop");
                    _listStudentsUnNamed.Clear();//重置
                    _listStudentsUnNamed.AddRange(_listStudents);
                    RandomNameState = RandomNameStateEnum.Running;
                    _timer.Start();
                    Play();
                    break;
                case RandomNameStateEnum.Init:
                    SetSeletedImage(RandomNameState);
                    StartContent = LanguageFactory.GetStringByKey("GlobalLanguage_Stop");
                    RandomNameState = RandomNameStateEnum.Running;
                    _timer.Start();
                    Play();
                    
                    //开始统计
                    IRecordCommonService recordCommonService = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
                    // Only a start from the Init state submits a usage record, with actionType "1"
                    // set on the record's first entry.
                    SubmitUseRecordCommonReq req = recordCommonService.GetReq(RecordCommonType.RandomName);
                    req.useRecordList[0].actionType = "1";
                    recordCommonService.SubmitRecordCommon(RecordCommonType.RandomName,req);
                    break;
            }
        }

        /// <summary>
        /// Sets IsRunning true only for the Running state and mirrors that value into EnableButton.
        /// </summary>
        private void SetSeletedImage(RandomNameStateEnum state )
        {
            IsRunning = state == RandomNameStateEnum.Running;
            EnableButton = IsRunning;

        }

        /// <summary>
        /// Opens and plays the sound file only when voice is on; the volume is set afterwards in
        /// either case.
        /// </summary>
        private void Play()
        {
            if (IsVoiceOn)
            {
                _audioImpl.Open(AudioPath, 0, 0);
                _audioImpl.Play(0, 0);
            }
            SetMute();
        }
        private void SetMute()
        {
            // Volume is 5 when voice is on and 0 when it is off.
            _audioImpl.SetVolume(IsVoiceOn ? 5 : 0);
        }
        #endregion
        #region Member variable

        private int _maxNumb = 0;

        /// <summary>
        /// Starts at Init; Init also resets it directly without notification.
        /// </summary>
        private RandomNameStateEnum _randomNameState = RandomNameStateEnum.Init;

        /// <summary>
        /// Every student eligible in the current mode, as loaded by GetStudentList.
        /// </summary>
        private List<StudentStatus> _listStudents = new List<StudentStatus>();
        /// <summary>
        /// Eligible students not yet picked in the current round; the stop sequence removes picks,
        /// and it is refilled from _listStudents when it cannot cover the count.
        /// </summary>
        private List<StudentStatus> _listStudentsUnNamed = new List<StudentStatus>();

        /// <summary>
        /// Tick counter of the stop sequence, from 0 to 6, reset to 0 when the sequence ends.
        /// </summary>
        private int _isChangeCount = 0;

        private readonly DispatcherTimer _timerChangeSize;

        private readonly AvImpl _audioImpl;

        private string _audioPath = null;

        private readonly DispatcherTimer _timer;

        private string _startContent = LanguageFactory.GetStringByKey("TeacherCenter_CalcStart");
        private System.Collections.ObjectModel.ObservableCollection<StudentStatus> _studentStatuses;

        private bool _isFullScreen;
        private bool _enableButton;
        private bool _isVoiceOn;
        private bool _isWholeClassRandom;
        private int _randomNumbs;
        private bool _isZoom;
        private bool _isRunning;
        private bool _isStartEnable;

        private ICommand _randomNumbsCommand;
        private ICommand _isWholeClassRandomCommand;
        private ICommand _isVoiceOnCommand;

        private ICommand _studentClickCommand;

        private Visibility _visibility = Visibility.Collapsed;

        private ICommand _startCommand;

        private ICommand _fullScreenCommand;

        private ICommand _closeCommand;

        private ICommand _studentCommentCommand;

        /// <summary>
        /// Portrait download timer, created on the first automatic start and reused afterwards.
        /// </summary>
        private Timer _dlTimer;

        #endregion
        /// <summary>
        /// 停止并重置点名，或开始点名
        /// </summary>
        /// <param name="bReset">判断是否需要重置</param>
        public void DoOperator(bool bReset=false)
        {
            // With bReset the draw stops at once, with no final pick and no zoom: the state is set
            // as in Start's Running branch, both timers stop, the slots are refilled with
            // placeholders and the sound stops. Without bReset the call behaves like the start
            // button.
            if (bReset)
            {
                StartContent = LanguageFactory.GetStringByKey("TeacherCenter_CalcStart");

                if (_listStudentsUnNamed.Count > RandomNumbs)
                {
                    RandomNameState = RandomNameStateEnum.RunnedOnce; 
                }
                else
                {
                    RandomNameState = RandomNameStateEnum.RunnedAll;
                }
                _timer.Stop();
                _timerChangeSize.Stop();
                 // The state here is RunnedOnce or RunnedAll, so SetSeletedImage clears IsRunning
                 // and EnableButton.
                 SetSeletedImage(RandomNameState);
                 IsRunning = false;
                StudentStatuses.Clear();
                for (var xi = 0; xi < RandomNumbs; xi++)
                {
                    var aStudent = new StudentStatus { userId = "-1" };
                    StudentStatuses.Add(aStudent);
                }
                //停止
                try
                {
                     DispatcherUtils.Invoke(() => _audioImpl.Stop(0));
                    
                }
                catch (Exception exception)
                {
                    Console.WriteLine(@"ex:" + exception);
                }
            }
            else
            {
                IsStartEnable = false;
                Start();
                //点名
            }
        }
    }


}
