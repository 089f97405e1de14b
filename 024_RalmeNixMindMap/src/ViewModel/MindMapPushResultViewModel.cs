/*
 * Backs a dialog that lists the students of one mind-map push by group, with each student's
 * submitted result, so the teacher can open one result, return a selection, or compare two
 * answers. The constructor sets the mode flags, submits a usage record, fetches the grouped
 * students from the server, attaches each student's entry from the supplied result list, and marks
 * students with a matching result as answered ("1"). Groups and _studentList share the same
 * Student objects, so a selection flag set through one is seen through the other, and _studentList
 * is rebuilt each time Groups is replaced. After each load a one-shot timer downloads snapshot
 * images. Loaded subscribes to refresh messages; a refresh rebuilds the lists but keeps
 * selections, group state and already-downloaded snapshots, and Dispose removes that subscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using AddinService;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.BusinessCommon;
using static AddinService.Interface.CoreService;
using AddinService.Interface.ResourcePlayer;
using AddinService.Message;
using AddinService.Model;
using AddinService.Model.Ratio;
using AddinService.Model.Resource;
using AddinService.Model.ResourcePlayer;
using RalmeNix.LaunchMVVM;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.JsonModel.MindMap.getMindMapDetail;
using RalmeNix.JsonModel.MindMap.getPushMindMapResultList;
using RalmeNix.JsonModel.MindMap.monitorPushMindMap;
using RalmeNix.JsonModel.MindMap.monitorPushMindMapSubject;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.MindMap.Model;
using RalmeNix.MindMap.Service;
using RalmeNix.MindMap.View;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using Microsoft.Win32;

namespace RalmeNix.MindMap.ViewModel
{
    public class MindMapPushResultViewModel : ViewModelBase
    {
        /// <summary>
        /// Ids of students to mark selected when results are attached. GetPushResult reads it. The
        /// constructor can swap in the caller's list, and RefreshAnswerResult refills it from the
        /// current selection just before reloading.
        /// </summary>
        private readonly List<string> _selStudentIds = new List<string>();
        /// <summary>
        /// Detail of the pushed mind map. Its pushId is overwritten with the constructor's pushId,
        /// and that value filters both refresh messages and compare callbacks.
        /// </summary>
        private readonly GetMindMapDetailResp _detailResp;
        /// <summary>
        /// When non-empty, a student counts as answered only if their result lists this subject. It
        /// is also sent as a server filter, except in compare mode.
        /// </summary>
        private readonly string _subjectId;
        /// <summary>
        /// Raised by OK with the answered, selected students and true, and by cancel with an
        /// emptied collection and false.
        /// </summary>
        public Action<ObservableCollection<Student>, bool> OnClose;
        /// <summary>
        /// Flat list over every group's students. It stays null until the first load returns
        /// groups, and OpenCommand and OkCommand do nothing while it is null.
        /// </summary>
        private List<Student> _studentList;
        /// <summary>
        /// Students picked for comparison, kept in display order. StudentSelecteCommand and
        /// RefushChoiceStu keep it to at most two entries.
        /// </summary>
        private ObservableCollection<Student> _selectedStudentList;
        private ObservableCollection<groupInfo> _groups;
        private ObservableCollection<Student> _selectedStudents;
        private bool _deleteRepeat;
        /// <summary>
        /// Three-state value for the select-all box. CheckSelectedStatus only ever sets true or
        /// false.
        /// </summary>
        private bool? _selectStatus = false;
        private Visibility _teachStyleVisible = Visibility.Collapsed;
        private int _visibleCount = 3;
        private int _collapsedCount = 2;
        private Visibility _loadingVisiable = Visibility.Collapsed;
        private Visibility _answerRatioVisibility = Visibility.Collapsed;
        private bool _isOnlyAnswer;
        private Visibility _mergeVisibility = Visibility.Collapsed;
        private bool _isResultForRecode;

        /// <summary>
        /// The order of steps matters here. IsResultForRecode is set first because MegreVisibility
        /// depends on it. AnswerRatioVisibility is set before GetStudentAnswed because GetStudents
        /// drops the subject filter in compare mode. ResultListResp is set before the load because
        /// GetPushResult reads it. Both branches set IsOnlyAnswer to true, so the last call always
        /// hides students who have not answered. Example: isAnswerRatio true gives compare mode
        /// with CollapsedCount 0 and the merge area collapsed.
        /// </summary>
        public MindMapPushResultViewModel(GetMindMapDetailResp mindMapInfo, string pushId, string subjectId, bool isAnswerRatio, bool isRepeat, GetPushMindMapResultListResp resultResp, bool isResultForRecode, List<string> mergStudents = null)
        {
            IsResultForRecode = isResultForRecode;
            if (isAnswerRatio)
            {
                AnswerRatioVisibility = Visibility.Visible;
                IsOnlyAnswer = true;
                MegreVisibility = Visibility.Collapsed;
            }
            else
            {
                IsOnlyAnswer = true;
                MegreVisibility = IsResultForRecode ? Visibility.Collapsed : Visibility.Visible;
            }
            // A null detail stops the constructor once the mode flags are set. _detailResp stays
            // null and no students are loaded.
            if (mindMapInfo == null)
                return;
            DeleteRepeat = isRepeat;
            // The caller's list is kept by reference, so the later Clear and Add calls in
            // RefreshAnswerResult act on that same list.
            if (mergStudents != null) _selStudentIds = mergStudents;
            _detailResp = mindMapInfo;
            _detailResp.pushId = pushId;
            _subjectId = subjectId;
            Groups.Clear();
            SelectedStudents.Clear();
            ResultListResp = resultResp;
            GetStudentAnswed();
            CheckSelectedStatus();
            // The teaching-style area is shown only in the TeachCenterPrepare environment.
            TeachStyleVisible = ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenterPrepare ? Visibility.Visible : Visibility.Collapsed;
            OnlyAnswerCommand_Execute(IsOnlyAnswer);
        }

        /// <summary>
        /// Latest result list for this push. It is replaced by RefreshAnswerResult and raises no
        /// change notification.
        /// </summary>
        public GetPushMindMapResultListResp ResultListResp { get; set; }

        public ObservableCollection<Student> SelectedStudentList
        {
            get { return _selectedStudentList ?? (_selectedStudentList = new ObservableCollection<Student>()); }
            set
            {
                _selectedStudentList = value;
                RaisePropertyChanged("SelectedStudentList");
            }
        }

        public ObservableCollection<groupInfo> Groups
        {
            get { return _groups ?? (_groups = new ObservableCollection<groupInfo>()); }
            set
            {
                _groups = value;
                RaisePropertyChanged("Groups");
            }
        }

        /// <summary>
        /// Filled by OK and Open with answered, selected students, and emptied by cancel. The
        /// setter raises no change notification.
        /// </summary>
        public ObservableCollection<Student> SelectedStudents
        {
            get { return _selectedStudents ?? (_selectedStudents = new ObservableCollection<Student>()); }
            set { _selectedStudents = value; }
        }

        public bool DeleteRepeat
        {
            get { return _deleteRepeat; }
            set
            {
                _deleteRepeat = value;
                RaisePropertyChanged("DeleteRepeat");
            }
        }

        public bool? SelectStatus
        {
            get { return _selectStatus; }
            set
            {
                // Skipping equal values avoids a change notification each time CheckSelectedStatus
                // writes the same state again.
                if (_selectStatus == value)
                    return;
                _selectStatus = value;
                RaisePropertyChanged("SelectStatus");
            }
        }

        public Visibility TeachStyleVisible
        {
            get { return _teachStyleVisible; }
            set
            {
                _teachStyleVisible = value;
                RaisePropertyChanged("SelectStatus");
            }
        }

        public int VisibleCount
        {
            get { return _visibleCount; }
            set
            {
                _visibleCount = value;
                RaisePropertyChanged("VisibleCount");
            }
        }

        public int CollapsedCount
        {
            get { return _collapsedCount; }
            set
            {
                _collapsedCount = value;
                RaisePropertyChanged("CollapsedCount");
            }
        }

        public Visibility LoadingVisiable
        {
            get { return _loadingVisiable; }
            set
            {
                _loadingVisiable = value;
                RaisePropertyChanged("LoadingVisiable");
            }
        }

        /// <summary>
        /// Visible means compare mode. This value also steers GetStudents and
        /// StudentSelecteCommand.
        /// </summary>
        public Visibility AnswerRatioVisibility
        {
            get { return _answerRatioVisibility; }
            set
            {
                // CollapsedCount is forced to 0 when compare mode is shown, and it is not restored
                // when the mode is hidden again.
                if (value == Visibility.Visible)
                    CollapsedCount = 0;
                _answerRatioVisibility = value;
                RaisePropertyChanged("AnswerRatioVisibility");
            }
        }

        public bool IsOnlyAnswer
        {
            get { return _isOnlyAnswer; }
            set
            {
                _isOnlyAnswer = value;
                RaisePropertyChanged("IsOnlyAnswer");
            }
        }

        public Visibility MegreVisibility
        {
            get { return _mergeVisibility; }
            set
            {
                _mergeVisibility = value;
                RaisePropertyChanged("MegreVisibility");
            }
        }

        public bool IsResultForRecode
        {
            get { return _isResultForRecode; }
            set
            {
                _isResultForRecode = value;
                RaisePropertyChanged("IsResultForRecode");
            }
        }

        /// <summary>
        /// Stored in the base class value store. Loaded sets it to true only in the
        /// StreamPlayPrepare environment.
        /// </summary>
        public bool IsPrepareCenter
        {
            get { return GetValue<bool>("IsPrepareCenter"); }
            set
            {
                SetValue("IsPrepareCenter", value);
            }
        }

        #region 命令

        /// <summary>
        /// Each command below is created on first access and then cached in its field.
        /// </summary>
        private ICommand _selecteAllCommand;

        public ICommand SelecteAllCommand
        {
            get
            {
                return _selecteAllCommand ?? (_selecteAllCommand = new RelayCommand<object>(SelecteAllCommand_Execute));
            }
        }

        private ICommand _openCommand;

        public ICommand OpenCommand
        {
            get { return _openCommand ?? (_openCommand = new RelayCommand(OpenCommand_Execute)); }
        }

        private ICommand _okCommand;

        public ICommand OkCommand
        {
            get
            {
                return _okCommand ?? (_okCommand = new RelayCommand<object>(OKCommand_Execute));
            }
        }

        private ICommand _cancelCommand;

        public ICommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new RelayCommand<object>(CancelCommand_Execute)); }
        }

        private ICommand _studentSelecteCommad;

        public ICommand StudentSelecteCommand
        {
            get { return _studentSelecteCommad ?? (_studentSelecteCommad = new RelayCommand<object>(StudentSelecteCommand_Execute)); }
        }

        private ICommand _groupSelecteCommand;

        public ICommand GroupSelectedCommand
        {
            get { return _groupSelecteCommand ?? (_groupSelecteCommand = new RelayCommand<object>(GroupSelectedCommand_Execute)); }
        }

        private ICommand _answerRatioCommand;
        public ICommand AnswerRatioCommand
        {
            get { return _answerRatioCommand ?? (_answerRatioCommand = new RelayCommand<string>(AnswerRatio)); }
        }

        private ICommand _cancelChoiceCommand;
        public ICommand CancelChoiceCommand
        {
            get { return _cancelChoiceCommand ?? (_cancelChoiceCommand = new RelayCommand<Student>(CancelChoiceCommand_Execute)); }
        }

        private ICommand _startRatioCommand;
        public ICommand StartRatioCommand
        {
            get { return _startRatioCommand ?? (_startRatioCommand = new RelayCommand(StartRatioCommand_Execute)); }
        }

        private ICommand _onlyAnswerdCommand;
        public ICommand OnlyAnswerCommand
        {
            get { return _onlyAnswerdCommand ?? (_onlyAnswerdCommand = new RelayCommand<object>(OnlyAnswerCommand_Execute)); }
        }
        #endregion

        /// <summary>
        /// The parameter must be a boxed bool, or the cast throws. Only answered students are
        /// selected, so after "select all" the students without an answer stay unchecked even
        /// though IsSelectedAll is true.
        /// </summary>
        private void SelecteAllCommand_Execute(object status)
        {
            var isSelect = (bool)status;
            foreach (var mgroupInfo in Groups)
            {
                mgroupInfo.IsSelectedAll = isSelect;
                foreach (var mstudent in mgroupInfo.studentList)
                {
                    mstudent.IsSelected = (mstudent.isAnswer == "1") && mgroupInfo.IsSelectedAll;
                }
            }
        }
        /// <summary>
        /// Opens exactly one answered, selected student's result. Zero or several selected students
        /// only bring up a prompt. Example: two answered students checked gives the one-student
        /// prompt; one gives the player.
        /// </summary>
        private void OpenCommand_Execute()
        {
            if (_studentList == null)
                return;
            SelectedStudents = _studentList.Where(o => o.isAnswer == "1" && o.IsSelected).ToObservableCollection();
            // The display mode for prompts follows the environment: TeachCenterPrepare, otherwise
            // Main.
            var IsTeachCenter = ShowModes.Main;
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenterPrepare)
            {
                IsTeachCenter = ShowModes.TeachCenterPrepare;
            }

            if (!SelectedStudents.Any())
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("MindMap_Select1StudentResult"), MsgButton.OK,
                    LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, IsTeachCenter);
            }
            else if (SelectedStudents.Count > 1) //当选中学生不只一个时，提示只查看单个学生作答结果
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("MindMap_OneStudentView"), MsgButton.OK,
                    LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, IsTeachCenter);
            }
            else
            {
                var resourceInfo = StudentResultConverterToResource(SelectedStudents[0]);
                // In StreamPlayPrepare the result opens as a modal tab owned by this dialog's
                // window, with a null owner when no window service is set. In other environments
                // it is handed to the teach-center service, if one is registered.
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.StreamPlayPrepare)
                {
                    Window owner = null;
                    if (OwnWindowService != null)
                        owner = OwnWindowService.GetOwnWindow();
                    PlayerFactory.GetResourceLoader(resourceInfo, ResourceEnvironment.StreamPlayPrepare,
                        ResourceShowType.Tab)
                        .ShowAsDialog(owner, ResourceJoint.TeacherIntroduce); //资源从教师使用端打开
                }
                else
                {
                    var service = CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>(null);
                    if (service != null)
                        service.LoadMedia(resourceInfo, ResourceShowType.Tab, null, ResourceJoint.TeacherIntroduceLookover);
                }
            }
        }

        /// <summary>
        /// Also used by RefushChoiceStu to report a close once a comparison has been chosen.
        /// </summary>
        private void CancelCommand_Execute(object sender)
        {
            SelectedStudents.Clear();
            if (OnClose != null)
                OnClose(SelectedStudents, false);
        }

        private void OKCommand_Execute(object sender)
        {
            if (_studentList != null)
            {
                // The selection is recomputed from the flags, so a student who is checked but has
                // not answered is left out of the result.
                SelectedStudents =
                    _studentList.Where(o => o.isAnswer == "1" && o.IsSelected).ToObservableCollection();
                if (OnClose != null)
                    OnClose(SelectedStudents, true);
            }
        }

        /// <summary>
        /// Runs after the binding has already changed student.IsSelected. Outside compare mode it
        /// only refreshes the select-all state.
        /// </summary>
        private void StudentSelecteCommand_Execute(object obj)
        {
            Student student = obj as Student;
            if (student == null)
                return;
            if (AnswerRatioVisibility == Visibility.Visible)//选择学生作答对比
            {
                if (student.IsSelected)
                {

                    // The count already includes the student just checked. So a result above 2
                    // means this is a third choice, and that choice is undone. Example: A and B
                    // are checked, then clicking C counts 3 and C is unchecked again.
                    int selectedStudentNum = 0;
                    foreach (var group in Groups)
                    {
                        var selectedStudent = group.studentList.Where(o => o.IsSelected);
                        // The filter is run once into an array, so Any and Length do not enumerate
                        // the query twice.
                        var selectedArray = selectedStudent as Student[] ?? selectedStudent.ToArray();
                        if (selectedArray.Any())
                        {
                            selectedStudentNum += selectedArray.Length;
                        }
                    }
                    if (selectedStudentNum > 2)
                    {
                        student.IsSelected = false;
                    }
                    else
                    {
                        SetSelectedstudent(student);
                    }
                }
                else
                {
                    // On uncheck, the student leaves the compare list. The break clears only the
                    // first matching entry in each group.
                    var selstudent = SelectedStudentList.FirstOrDefault(o => o.studentId == student.studentId);
                    if (selstudent != null)
                    {
                        SelectedStudentList.Remove(selstudent);
                    }
                    foreach (var grp in Groups)
                    {
                        foreach (var stu in grp.studentList.Where(o => o.studentId == student.studentId))
                        {
                            stu.IsSelected = false;
                            break;
                        }
                    }
                }
            }
            CheckSelectedStatus();
        }

        /// <summary>
        /// The binding has already toggled group.IsSelectedAll, and that value is pushed down to
        /// the group's answered students.
        /// </summary>
        private void GroupSelectedCommand_Execute(object obj)
        {
            var group = obj as groupInfo;
            if (group == null)
                return;
            foreach (var mstudent in group.studentList)
            {
                mstudent.IsSelected = (mstudent.isAnswer == "1") && group.IsSelectedAll;
            }
            CheckSelectedStatus();
        }

        /// <summary>
        /// Removes a student from the compare list and clears their check mark. Unlike
        /// StudentSelecteCommand, it does not recompute the select-all state.
        /// </summary>
        private void CancelChoiceCommand_Execute(Student student)
        {
            if (student == null)
                return;
            var selstudent = SelectedStudentList.FirstOrDefault(o => o.studentId == student.studentId);
            if (selstudent != null)
            {
                SelectedStudentList.Remove(selstudent);
            }
            foreach (var grp in Groups)
            {
                foreach (var stu in grp.studentList.Where(o => o.studentId == student.studentId))
                {
                    stu.IsSelected = false;
                    break;
                }
            }
        }

        /// <summary>
        /// Needs at least two selected students across all groups. The check is on IsSelected only,
        /// not isAnswer. It then opens the comparison window through the teach-center service.
        /// </summary>
        private void StartRatioCommand_Execute()
        {
            var studentIds = new List<string>();
            foreach (var group in Groups)
            {
                var selectedStudent = group.studentList.Where(o => o.IsSelected);
                var selectedArray = selectedStudent as Student[] ?? selectedStudent.ToArray();
                if (selectedArray.Any())
                {
                    studentIds.AddRange(selectedArray.Select(student => student.studentId));
                }
            }
            if (studentIds.Count < 2)
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_PelaseChooseTwoStudents, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.TeachCenterPrepare);
                return;
            }
            var messenger = CoreFactory.GetInstance().GetMessangerService();
            // Unregistering first ensures only one callback subscription exists for this instance,
            // however many times a comparison starts.
            messenger.GetMessanger().UnRegister(PushMsg.MSG_MindMapChoiceStuCallBack, this);
            messenger.GetMessanger().Register<ChoiceStudentModel>(PushMsg.MSG_MindMapChoiceStuCallBack, RefushChoiceStu, this);
            // Only answered students go into the groups handed to the comparison view.
            ObservableCollection<RatioGroupInfo> groupInfos = ObjectConverter();
            var resultRatioParametersModel = new ResultRatioParametersModel()
            {
                PutID = _detailResp.pushId,
                TaskType = "20",
                TaskInfo = _detailResp,
                GroupList = groupInfos,
                ControlTitle = LanguageFactory.LanguageKeys.GlobalLanguage_StudentsAnswerContrast + _detailResp.mindMapName
            };
            var monitorParameters = new ResourceMetaType()
            {
                TypeHot = HotType.MultiAnswerRatioResult,
                ShowType = ResourceShowType.Window,
                UageEnvironment = ResourceEnvironment.TeachCenterPrepare
            };
            var service = CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>(null);
            if (service != null)
                service.LoadMedia(monitorParameters, resultRatioParametersModel);
        }

        /// <summary>
        /// 接收对比界面传过来的学生ID 并进行赋值
        /// </summary>
        /// <param name="studentModel"></param>
        private void RefushChoiceStu(ChoiceStudentModel studentModel)
        {
            // Messages for other pushes, or null messages, are ignored.
            if (studentModel != null && _detailResp.pushId == studentModel.PutID)
            {
                // Every flag is cleared first, so only the two students named in the message end
                // up checked.
                foreach (var groupInfo01 in Groups)
                {
                    foreach (var taskResultModel in groupInfo01.studentList)
                    {
                        taskResultModel.IsSelected = false;
                    }
                }
                // Index 1 is checked before index 0, so removing the second entry cannot shift the
                // first. Example: list [A,B] and a message naming A and C removes B and keeps A.
                if (SelectedStudentList.Count > 1)
                {
                    if (SelectedStudentList[1].studentId !=
                        studentModel.SelStudentID && SelectedStudentList[1].studentId != studentModel.RatioStudentID)
                    {
                        SelectedStudentList.RemoveAt(1);
                    }
                    if (SelectedStudentList[0].studentId !=
                        studentModel.SelStudentID && SelectedStudentList[0].studentId != studentModel.RatioStudentID)
                    {
                        SelectedStudentList.RemoveAt(0);
                    }
                }

                // Students named in the message are checked again. Any student not yet in the list
                // is placed using the same display-order rule as SetSelectedstudent.
                foreach (var groupInfo01 in Groups)
                {
                    foreach (var taskResultModel in groupInfo01.studentList)
                    {
                        if (taskResultModel.studentId == studentModel.SelStudentID ||
                            taskResultModel.studentId == studentModel.RatioStudentID)
                        {
                            taskResultModel.IsSelected = true;
                            if (SelectedStudentList.Count > 0)
                            {
                                if (SelectedStudentList.FirstOrDefault(o => o.studentId == taskResultModel.studentId) == null)
                                {
                                    bool insertIndex = true;
                                    foreach (var groupInfo in Groups)
                                    {
                                        foreach (var task in groupInfo.studentList.Where(taskResultModel1 => taskResultModel1.IsSelected))
                                        {
                                            if (insertIndex)
                                            {
                                                if (task.studentId == taskResultModel.studentId)
                                                {
                                                    SelectedStudentList.Insert(0, task);
                                                }
                                                else
                                                {
                                                    insertIndex = false;
                                                }
                                            }
                                            else
                                            {
                                                if (task.studentId == taskResultModel.studentId)
                                                {
                                                    SelectedStudentList.Add(task);
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                            else
                            {
                                SelectedStudentList.Add(taskResultModel);
                            }

                        }
                    }
                }
                // Reports a cancel-style close to the caller, then finds the MindMapPushResultView
                // inside the owning window and closes it.
                CancelCommand_Execute(null);
                Window window = OwnWindowService.GetOwnWindow();
                if (window != null)
                {
                    var view = window.GetChildObject<MindMapPushResultView>("");
                    if (view != null)
                        view.Close();
                }
            }
        }

        /// <summary>
        /// Adds a newly checked student to the compare list in display order. Selected students are
        /// walked in group order. While the first selected student reached is this one, it goes to
        /// the front; once another selected student has been met, a match is appended instead.
        /// Example: list [Y] with X shown before Y gives [X,Y], and Z shown after Y gives [Y,Z].
        /// </summary>
        private void SetSelectedstudent(Student student)
        {
            if (SelectedStudentList.FirstOrDefault(o => o.studentId == student.studentId) != null)
            {
                return;
            }

            bool insertIndex = true;
            foreach (var groupInfo in Groups)
            {
                foreach (var task in groupInfo.studentList.Where(taskResultModel => taskResultModel.IsSelected))
                {
                    if (insertIndex)
                    {
                        if (task.studentId == student.studentId)
                        {
                            SelectedStudentList.Insert(0, task);
                        }
                        else
                        {
                            insertIndex = false;
                        }
                    }
                    else
                    {
                        if (task.studentId == student.studentId)
                        {
                            SelectedStudentList.Add(task);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 选择学生作答对比
        /// </summary>
        /// <param name="start"></param>
        private void AnswerRatio(string start)
        {
            // Every check mark is cleared first. Only "1" enters compare mode, and it keeps
            // SelectedStudentList. Null, empty or any other value empties the list and leaves
            // compare mode.
            foreach (var groupInfo in Groups)
            {
                foreach (var taskResultModel in groupInfo.studentList)
                {
                    if (taskResultModel.IsSelected)
                    {
                        taskResultModel.IsSelected = false;
                    }
                }
            }
            if (string.IsNullOrEmpty(start))
            {
                SelectedStudentList.Clear();
                AnswerRatioVisibility = Visibility.Collapsed;
                return;
            }
            if (start.Equals("1"))
            {
                AnswerRatioVisibility = Visibility.Visible;
            }
            else
            {
                SelectedStudentList.Clear();
                AnswerRatioVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// A group with at least one answered student gets IsSelectedAll true only when every
        /// answered student in it is checked. A group with no answered students keeps its previous
        /// value. SelectStatus ends true only if every group's IsSelectedAll is true, so a group
        /// with no answers and a false flag keeps the overall box unchecked.
        /// </summary>
        private void CheckSelectedStatus()
        {
            SelectStatus = true;
            foreach (var mgroupInfo in Groups)
            {
                if (mgroupInfo.studentList.Where(s => !string.IsNullOrEmpty(s.isAnswer) && s.isAnswer == "1").ToList().Count > 0)//本组有人回答
                    mgroupInfo.IsSelectedAll = !mgroupInfo.studentList.Any(s => !string.IsNullOrEmpty(s.isAnswer) && s.isAnswer == "1" && !s.IsSelected);
                if (!mgroupInfo.IsSelectedAll)
                {
                    SelectStatus = false;
                }
            }
        }

        #region private

        /// <summary>
        /// Builds a player resource from the student's AnswerResult, which must not be null. The
        /// result id becomes the resource id, the student name the title, and the file extension is
        /// lowercased without its dot.
        /// </summary>
        private AddinService.Model.Resource.ResourceInfo StudentResultConverterToResource(Student student)
        {
            var resourceInfo = new AddinService.Model.Resource.ResourceInfo();
            var pushResultRsp = student.AnswerResult;
            resourceInfo.Id = pushResultRsp.pushResultId;
            resourceInfo.Title = student.studentName;
            resourceInfo.TypeInfo = new ResourceTypeInfo()
            {
                FileExtension = pushResultRsp.resultFilePath.GetFileExtNonePoint().ToLower(),
                TypeFile = FormatType.MindMap,
                TypeHot = HotType.MindMapResult
            };

            resourceInfo.UriInfo = new ResourceUriInfo()
            {
                IsAllowLocalDownload = true,
                IsStream = false,
                // The flow downloads from Uri (016 DefaultResourceDownload); the result file lies on the file server.
                Uri = ServerUriService.GetServerUriByRelativePathOrFileId(pushResultRsp.resultFilePath),
                RemoteUri = pushResultRsp.resultFilePath,
                NeedReDownLoad = true
            };
            // The encryption state is taken from ResourceEncryptStatus.GetNotDecryption().
            resourceInfo.EncryptInfo = new ResourceEncryptInfo()
            {
                EncryptState = ResourceEncryptStatus.GetNotDecryption()
            };
            return resourceInfo;
        }

        /// <summary>
        /// Queries the push's students for the logged-in user's class. The subject filter is sent
        /// only outside compare mode. It returns the response only on success with a non-empty
        /// studentList, and null otherwise. An error message is shown only when the call fails and
        /// reports an error text.
        /// </summary>
        private MonitorPushMindMapSubjectResp GetStudents(string pushId, string subjectId)
        {
            var req = new MonitorPushMindMapSubjectReq();
            var condtions = new List<SearchCondition>()
            {
                new SearchCondition()
                {
                    key = "pushId",
                    @operator = SearchCondition.OperatorEnum.Equal.EnumToString(),
                    value = pushId
                },
                new SearchCondition()
                {
                    key = "classId",
                    @operator = SearchCondition.OperatorEnum.Equal.EnumToString(),
                    value = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.classId
                }
            };
            if (AnswerRatioVisibility != Visibility.Visible)
            {
                condtions.Add(new SearchCondition()
                {
                    key = "subjectId",
                    @operator = SearchCondition.OperatorEnum.Equal.EnumToString(),
                    value = subjectId
                });
            }
            req.searchConditionList = condtions;
            var IsTeachCenter = ShowModes.Main;
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenterPrepare)
            {
                IsTeachCenter = ShowModes.TeachCenterPrepare;
            }
            MonitorPushMindMapSubjectResp resp;
            string error;
            var rsp = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<MonitorPushMindMapSubjectReq, MonitorPushMindMapSubjectResp>().GetJsonData(req, out resp, out error, true);
            if (rsp)
            {
                if (resp.studentList != null && resp.studentList.Count > 0)
                {
                    return resp;
                }
            }
            else if (!string.IsNullOrEmpty(error))
            {
                MsgBoxService.ShowMsg(error, LanguageFactory.LanguageKeys.GlobalLanguage_Error, IsTeachCenter);
            }
            return null;
        }

        /// <summary>
        /// Does nothing without a result list. With one, _studentList must already be built. Each
        /// student gets the first result whose createUserId equals their studentId, and students in
        /// _selStudentIds are checked. isAnswer is only ever raised to "1", never cleared. Example:
        /// _subjectId "s1" and a result whose subjectList holds only "s2" leaves isAnswer as the
        /// server sent it.
        /// </summary>
        private void GetPushResult()
        {
            if (ResultListResp != null)
            {

                foreach (var student in _studentList)
                {
                    if (ResultListResp.pushResultList != null)
                        student.AnswerResult = ResultListResp.pushResultList.FirstOrDefault(pushResult => pushResult.createUserId == student.studentId);
                    if (_selStudentIds.Any(o => o.Equals(student.studentId)))
                        student.IsSelected = true;
                    if (student.AnswerResult != null)
                    {
                        if (string.IsNullOrEmpty(_subjectId))
                        {
                            student.isAnswer = "1";
                        }
                        else
                        {
                            if (student.AnswerResult.subjectList.Any(s => s == _subjectId))
                            {
                                student.isAnswer = "1";
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Submits a Link_MindMapCheckResult usage record for this mind map, then loads the
        /// students. Groups is replaced only when the server returns groups, but the loading
        /// indicator is hidden in every case.
        /// </summary>
        private void GetStudentAnswed()
        {
            var recordService = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
            var req = recordService.GetReq(RecordCommonType.Link_MindMapCheckResult);
            req.useRecordList[0].resourceId = _detailResp.mindMapId;
            req.useRecordList[0].resourceType = "15";
            recordService.SubmitRecordCommon(RecordCommonType.Link_MindMapCheckResult, req);

            var getStudentsResq = GetStudents(_detailResp.pushId, _subjectId);
            if (getStudentsResq != null && getStudentsResq.groupsListOfStu != null)
            {
                Groups = getStudentsResq.groupsListOfStu.ToObservableCollection();
                _studentList =
                       Groups.SelectMany(groupInfo => groupInfo.studentList).ToList();

                GetPushResult();
                // The timer is created once, with a 10 ms interval and AutoReset off, so each
                // Start triggers exactly one snapshot pass. Creating it once also keeps the
                // handler attached only once.
                if (_dlTimer == null)
                {
                    _dlTimer = new Timer(10);
                    _dlTimer.Elapsed += GetSnapshot;
                    _dlTimer.AutoReset = false;
                    _dlTimer.Enabled = true;
                }
                else
                {
                    _dlTimer.Enabled = true;
                }
                _dlTimer.Start();
            }
            LoadingVisiable = Visibility.Collapsed;
        }
        /// <summary>
        /// Shared by the first load and every refresh. Each of them restarts it after rebuilding
        /// _studentList.
        /// </summary>
        Timer _dlTimer;
        /// <summary>
        /// Raised on a thread-pool thread by System.Timers.Timer, and downloads each pending
        /// snapshot synchronously. A student is handled only if they have a result with a snapshot
        /// path and IsNeedDownloadSnapShot is set. The local file name joins the push id, the
        /// student id and the extension from FileUtils.GetFileExt under the temp data folder. Both
        /// local paths are set only when the file exists after the download.
        /// </summary>
        void GetSnapshot(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            if (ResultListResp != null && ResultListResp.pushResultList.Count > 0)
            {
                foreach (var fileLists in _studentList)
                {
                    if ((fileLists.AnswerResult != null) && !string.IsNullOrEmpty(fileLists.AnswerResult.snapshotPath) && fileLists.IsNeedDownloadSnapShot)
                    {
                        var filePath = ServerUriService.GetServerUriByRelativePathOrFileId(fileLists.AnswerResult.snapshotPath);
                        string exp = FileUtils.GetFileExt(filePath);
                        var curpath = SystemConstValue.TEMP_DATA_PATH + "\\" + ResultListResp.PushId + fileLists.studentId + exp;
                        BusinessFactory.GetInstance().GetDownloadService().DownFileSync(filePath, curpath, null, null, null);
                        if (File.Exists(curpath))
                        {
                            fileLists.AnswerResult.SnapshotLocalPath = curpath;
                            fileLists.SnapshotLocPath = curpath;
                        }
                    }
                }
            }
            if (_dlTimer != null)
            {
                _dlTimer.Stop();
            }
        }

        /// <summary>
        /// 数据格式转RatioGroupInfo
        /// </summary>
        private ObservableCollection<RatioGroupInfo> ObjectConverter()
        {
            // Each source group becomes a RatioGroupInfo that holds only its answered students.
            // Groups with no answered student are left out entirely. IsChoice carries over the
            // current check mark.
            ObservableCollection<RatioGroupInfo> groupInfos = new ObservableCollection<RatioGroupInfo>();
            foreach (var groupInfo in Groups)
            {
                RatioGroupInfo ratioInfo = new RatioGroupInfo()
                {
                    groupId = groupInfo.groupId,
                    groupName = groupInfo.groupName,
                    studentList = new ObservableCollection<TaskResultModel>()
                };
                //添加组中作答的学生
                foreach (var student in groupInfo.studentList)
                {
                    TaskResultModel taskResultModel = new TaskResultModel()
                    {
                        groupName = groupInfo.groupName,
                        status = GetStatus(student.isPartIn, student.isReceive, student.isAnswer),
                        IsChoice = student.IsSelected,
                        everCompared = student.everCompared,
                        studentId = student.studentId,
                        studentName = student.studentName,
                        TaskType = "4"
                    };
                    if (student.AnswerResult != null)
                    {
                        taskResultModel.ZipmmUrl = student.AnswerResult.resultFilePath;
                        taskResultModel.SnapShotUrl = student.AnswerResult.snapshotPath;
                        taskResultModel.TaskResultId = student.AnswerResult.pushResultId;
                    }
                    if (student.isAnswer == "1")
                        ratioInfo.studentList.Add(taskResultModel);
                }
                if (ratioInfo.studentList != null && ratioInfo.studentList.Any())
                {
                    groupInfos.Add(ratioInfo);
                }
            }
            return groupInfos;
        }


        /// <summary>
        /// The stages are tested in order, and the first one that fails sets the code. Any value
        /// other than null or "0" counts as passed. Example: isPartIn "1", isReceive "1" and
        /// isAnswer null returns "2".
        /// </summary>
        private string GetStatus(string isPartIn, string isReceive, string isAnswer)
        {
            if (isPartIn == null || isPartIn.Equals("0")) { return "0"; }//未受领
            if (isReceive == null || isReceive.Equals("0")) { return "1"; }//未提交

            if (isAnswer == null || isAnswer.Equals("0")) { return "2"; }//未作答
            return "3";
        }

        #region 作答状态
        /// <summary>
        /// 接收刷新消息
        /// </summary>
        /// <param name="obj"></param>
        private void RefreshAnswerResult(object obj)
        {
            GetPushMindMapResultListResp resultResp = obj as GetPushMindMapResultListResp;
            if (resultResp == null)
                return;
            // Refreshes for another push, or without a push id, are ignored.
            if (string.IsNullOrEmpty(resultResp.PushId) || resultResp.PushId != _detailResp.pushId)
                return;
            ResultListResp = resultResp;

            // The current check marks are saved as ids before the reload. GetPushResult then
            // re-applies them to the new Student objects.
            _selStudentIds.Clear();
            foreach (var mgroupInfo in Groups)
            {
                foreach (var mstudent in mgroupInfo.studentList)
                {
                    if (mstudent.IsSelected)
                    {
                        _selStudentIds.Add(mstudent.studentId);
                    }
                }
            }

            var recordService = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
            var req = recordService.GetReq(RecordCommonType.Link_MindMapCheckResult);
            req.useRecordList[0].resourceId = _detailResp.mindMapId;
            req.useRecordList[0].resourceType = "15";
            recordService.SubmitRecordCommon(RecordCommonType.Link_MindMapCheckResult, req);

            var getStudentsResq = GetStudents(_detailResp.pushId, _subjectId);
            if (getStudentsResq != null && getStudentsResq.groupsListOfStu != null)
            {
                var groups = getStudentsResq.groupsListOfStu.ToObservableCollection();
                foreach (var groupInfo in groups)
                {
                    // Matching by groupId carries each group's select-all and expanded state over
                    // to the new groups.
                    var gr = Groups.FirstOrDefault(gp => gp.groupId == groupInfo.groupId);
                    if (gr != null)
                    {
                        groupInfo.IsSelectedAll = gr.IsSelectedAll;
                        groupInfo.IsOpen = gr.IsOpen;
                    }
                }
                // Snapshot cache built from the old students before Groups is replaced, keyed by
                // studentId. Only the first entry per id is kept.
                Dictionary<string, StudentSnapshotModel> stuSnapshotDic = new Dictionary<string, StudentSnapshotModel>();
                if (_studentList != null)
                {
                    foreach (var studentDetailInfo in _studentList)
                    {
                        if (!string.IsNullOrEmpty(studentDetailInfo.studentId)
                            && !stuSnapshotDic.ContainsKey(studentDetailInfo.studentId)
                            && studentDetailInfo.AnswerResult != null
                            && !string.IsNullOrEmpty(studentDetailInfo.AnswerResult.snapshotPath))
                        {
                            stuSnapshotDic.Add(studentDetailInfo.studentId, new StudentSnapshotModel()
                            {
                                SnapshotPath = studentDetailInfo.AnswerResult.snapshotPath,
                                SnapshotLocalpath = studentDetailInfo.SnapshotLocPath
                            });
                        }
                    }
                }

                // The groups are replaced, then the flat list, results, select-all state and
                // answered-only filter are rebuilt in that order, because each step reads the one
                // before.
                Groups = groups;
                _studentList =
                       Groups.SelectMany(groupInfo => groupInfo.studentList).ToList();
                GetPushResult();
                CheckSelectedStatus();
                OnlyAnswerCommand_Execute(IsOnlyAnswer);
                if (_studentList != null)
                {
                    foreach (var student in _studentList)
                    {
                        // A student keeps the old local snapshot only when the snapshot path is
                        // unchanged and the cached local path still exists. Such students are then
                        // skipped by the next download pass.
                        if (!string.IsNullOrEmpty(student.studentId) && stuSnapshotDic.ContainsKey(student.studentId)
                            && student.AnswerResult != null)
                        {
                            StudentSnapshotModel stuinfo;
                            stuSnapshotDic.TryGetValue(student.studentId, out stuinfo);
                            if (!string.IsNullOrEmpty(student.AnswerResult.snapshotPath)
                                && stuinfo != null && student.AnswerResult.snapshotPath == stuinfo.SnapshotPath)
                            {
                                if (stuinfo.SnapshotLocalpath.Exists())
                                {
                                    student.SnapshotLocPath = stuinfo.SnapshotLocalpath;
                                    student.IsNeedDownloadSnapShot = false;
                                }
                            }
                        }
                    }
                }
                if (_dlTimer == null)
                {
                    _dlTimer = new Timer(10);
                    _dlTimer.Elapsed += GetSnapshot;
                    _dlTimer.AutoReset = false;
                    _dlTimer.Enabled = true;
                }
                else
                {
                    _dlTimer.Enabled = true;
                }
                _dlTimer.Start();
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Unregistering before registering keeps a single refresh subscription, even when Loaded
        /// runs more than once.
        /// </summary>
        public void Loaded()
        {
            var messager = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messager.UnRegister(MindMapMsg.MSG_ANSWERRESULTREFRESH, this);
            messager.Register<object>(MindMapMsg.MSG_ANSWERRESULTREFRESH, RefreshAnswerResult, this);
            // In compare mode, the first two shown students in group order are checked and the
            // comparison starts at once. Example: shown A, B, C checks A and B. That early return
            // skips setting IsPrepareCenter.
            if (AnswerRatioVisibility == Visibility.Visible)
            {
                int index = 0;
                foreach (var groupInfo in Groups)
                {
                    foreach (var studentInfo in groupInfo.studentList.Where(o => o.IsShow))
                    {
                        studentInfo.IsSelected = true;
                        index++;
                        if (index == 2)
                        {
                            StartRatioCommand_Execute();
                            return;
                        }
                    }
                }
            }
            IsPrepareCenter = ContextService.AddInDataCtx.Environment == ResourceEnvironment.StreamPlayPrepare;
        }

        /// <summary>
        /// Removes only the refresh subscription before the base cleanup.
        /// </summary>
        public override void Dispose()
        {
            var messager = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messager.UnRegister(MindMapMsg.MSG_ANSWERRESULTREFRESH, this);
            base.Dispose();
        }

        /// <summary>
        /// A null argument is ignored, and Convert.ToBoolean also accepts strings such as "True".
        /// True shows only answered students and hides groups with none. False shows every student
        /// and every group.
        /// </summary>
        private void OnlyAnswerCommand_Execute(object obj)
        {
            if (obj == null)
                return;
            var selectedManswer = Convert.ToBoolean(obj);
            if (selectedManswer)
            {
                foreach (var groupInfo in Groups)
                {
                    foreach (var studentDetailInfo in groupInfo.studentList)
                    {
                        studentDetailInfo.IsShow = studentDetailInfo.isAnswer == "1";
                    }
                    groupInfo.IsVisiable = groupInfo.studentList.Any(s => s.IsShow);
                }
            }
            else
            {
                foreach (var groupInfo in Groups)
                {
                    foreach (var studentDetailInfo in groupInfo.studentList)
                    {
                        studentDetailInfo.IsShow = true;
                    }
                    groupInfo.IsVisiable = true;
                }
            }
        }
    }
}
