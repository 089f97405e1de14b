/*
 * Drives the teaching-task editor. It loads one task, new or existing, into bindable state and
 * lets the teacher change its type, title, category, active time, applicable classes and child
 * tasks. It then validates the result and saves it through the JSON data service. The host calls
 * SetTeachTaskInfo first, then Loaded to build the lists and child view models, then SetActive,
 * which sets IsLoaded and resets IsModified. Several setters check IsLoaded to tell loading apart
 * from user edits. Save and save-as build a snapshot with GetCurrentTeachTaskInfo, send it, fetch
 * the stored task again through UpdateTeachTask, write the server identity back into
 * _currentTaskInfo, and broadcast MSG_TASKSAVED.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using AddinService.Enum;
using AddinService.Enum.ResourceCenter;
using AddinService.Enum.TeachTask;
using static AddinService.Interface.CoreService;
using AddinService.Interface.TeachTaskPlayer;
using AddinService.Interface.TeachTaskPlayer.Service;
using AddinService.Message;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.Task.AddTask;
using RalmeNix.JsonModel.Task.CommonModel;
using RalmeNix.JsonModel.Task.GetTaskInfo;
using RalmeNix.JsonModel.Topic.GetTeachClassList;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TeachTaskPlayer.Enum;
using RalmeNix.TeachTaskPlayer.Model;
using RalmeNix.TeachTaskPlayer.Service;
using RalmeNix.TeachTaskPlayer.Utils;
using RalmeNix.UIResources.Enums;
using RalmeNix.Utils;
using System.Windows;
using MelroRex.LaunchUtils;

namespace RalmeNix.TeachTaskPlayer.ViewModel.TeachTaskEdit
{
    //教学任务面板视图模型
    public class TeachTaskEditViewModel : ViewModelBase
    {
        /// <summary>
        /// Appended to a task type's name to form the default task title. The TeachTaskType setter
        /// compares the title with the previous type name plus this suffix to decide whether the
        /// title is still the default one.
        /// </summary>
        private readonly string TaskExt = LanguageFactory.LanguageKeys.GlobalLanguage_Task;//任务结尾串
        /// <summary>
        /// A default child title is this prefix plus the child's 1-based sort number, such as the
        /// prefix followed by 1. TaskSortChanged renumbers only titles that still follow this
        /// pattern.
        /// </summary>
        private readonly string DefaultChildTitle = LanguageFactory.LanguageKeys.TeachTaskPlayer_SubTask;//子任务的默认标题前缀
        /// <summary>
        /// Set by SetTeachTaskInfo from an empty TaskId. SaveToNewCommand_Execute switches it back
        /// to true and SaveAsOkCommand_Execute switches it to false after a successful save.
        /// </summary>
        private bool _isNewTask;//是否新建任务    
        /// <summary>
        /// Shared task model. InitTaskType, InitTaskBaseInfo and the save paths read it without a
        /// null check, so SetTeachTaskInfo must run before Loaded. After each successful save the
        /// server's id, code and version are written back into it.
        /// </summary>
        private TeachTaskInfo _currentTaskInfo;//当前教学任务信息（与当前数据模型对应）
        /// <summary>
        /// Written by Loaded through RefreshSuitClass and read by SetActive when it decides the
        /// first IsModified value.
        /// </summary>
        private  bool _isClassChanged;//是否班级修改（例如新增了班级）
        /// <summary>
        /// Reset to false when the active-time popup opens and set to true by the OK command. If
        /// the popup closes while it is still false, the IsSetActiveTimeShow setter restores the
        /// snapshot below.
        /// </summary>
        private bool _isSetActiveTimeOk;//关闭时间设置的时候是否要点击了ok
        /// <summary>
        /// Snapshot taken when the popup opens, together with the two times below. It records
        /// whether custom time was selected so that a cancel can restore either the old times or
        /// the no-limit state.
        /// </summary>
        private bool _oldActiveTimeStaus;//老的时间是否是自定义的
        private DateTime _oldStartTime;//老的开始时间
        private DateTime _oldEndTime;//老的结束时间
        /// <summary>
        /// Cached modification flag. Once it becomes true, the getter returns it without asking the
        /// children again until something sets IsModified to false.
        /// </summary>
        private bool _isModified;

        [IgnoreModifyCheck]
        public bool IsModified
        {
            get
            {
                // While the flag is false, EditFlag from the base view model is checked first. If
                // that is not set, the flag is recomputed from the child task view models on the
                // dispatcher thread.
                if (!_isModified)
                {
                    if (EditFlag)
                    {
                        _isModified = EditFlag;
                    }
                    else
                    {
                        ///我们有了一个_isModified的getter，当中我们每次去从子任务的属性判断这边应不应该ismodified。
                        ///但是仍旧会出现跨线程的问题。所以我们用了Invoke。能不能更好的设计呢？既通过InVoke切换线程，又能达到只要我们需要在任何地方
                        ///都可以使用IsModified这样的效果。
                        DispatcherUtils.Invoke(()=> _isModified=ChildTaskViewModels.Any(o => o.IsModified));
                    }
                }
                return _isModified;
            } 
            set
            {
                _isModified = value;
                // Clearing the flag cascades: EditFlag and every child's IsModified are reset as
                // well, so the next read starts from a clean state. Save and SetActive depend on
                // this.
                if (!_isModified)
                {
                    EditFlag = false;
                    // The children are reset through the dispatcher for the same thread reason
                    // that the getter uses it.
                    DispatcherUtils.Invoke(()=> 
                    {
                        foreach (var viewModel in ChildTaskViewModels)
                        {
                            viewModel.IsModified = false;
                        }
                    });                   
                }  
            } 
        }

        private bool _isPersonal;//是否是个人任务（界面上的单选框记录的值）

        /// <summary>
        /// Radio-button state for a personal versus a cooperation task. Choosing personal sets the
        /// category at once. Choosing cooperation only runs CheckClass, which may show the
        /// class/group tip; the category itself changes later through SetTaskCategory or
        /// CancelGroupCommand_Execute.
        /// </summary>
        public bool IsPersonal
        {
            get { return _isPersonal; }
            set
            {
                if (value)
                {
                    TeachTaskCategory = TeachTaskCategory.Personal;

                }
                else
                {
                    // With no non-group classes in TeachClasses, CheckClass shows nothing and the
                    // category stays as it was.
                    CheckClass();
                }
                _isPersonal = value;
                RaisePropertyChanged("IsPersonal");
            }
        }

        private ObservableCollection<TeachTaskTypeSelecteModel> _taskTypeSelecteModels;//教学任务类型列表

        /// <summary>
        /// Filled by InitTaskType with one unselected entry per system task type. InitTaskBaseInfo,
        /// SetTaskType and TeachTaskTypeSelected mark the selected one.
        /// </summary>
        public ObservableCollection<TeachTaskTypeSelecteModel> TaskTypeSelecteModels
        {
            get { return _taskTypeSelecteModels ?? (_taskTypeSelecteModels = new ObservableCollection<TeachTaskTypeSelecteModel>()); }
            set
            {
                _taskTypeSelecteModels = value;
                RaisePropertyChanged("TaskTypeSelecteModels");
            }
        }

        private TeachTaskCategory _teachTaskCategory;

        public TeachTaskCategory TeachTaskCategory
        {
            get { return _teachTaskCategory; }
            set
            {
                // TeachTaskCategoryChanged only runs on a real change, so setting the same
                // category again does not reselect every class.
                bool isChanged = value != _teachTaskCategory;
                _teachTaskCategory = value;
                RaisePropertyChanged("TeachTaskCategory");
                if (isChanged)
                {
                    // TeachTaskCategoryChanged does nothing before IsLoaded. Assigning the
                    // category during Loaded therefore leaves the class selections from
                    // InitSuitClass untouched.
                    TeachTaskCategoryChanged();
                }
            }
        }

        /// <summary>
        /// Starts as Preview. Assigning Preview again counts as no change, so the child type and
        /// the title rename below are skipped. For an existing task whose type is not in
        /// TaskTypeSelecteModels, SetTaskType leaves this value as it is.
        /// </summary>
        private TeachTaskType _teachTaskType=TeachTaskType.Preview;

        public TeachTaskType TeachTaskType
        {
            get { return _teachTaskType; }
            set
            {
                // On a real change, the new and previous types are turned into display names in
                // the current language: Chinese names for zh_CN and English names otherwise. Both
                // are needed to recognise and replace a default title.
                var previous = _teachTaskType;
                bool isChanged = value != _teachTaskType;
                _teachTaskType = value;
                if (isChanged)
                {
                    var current =  BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType()== LanguageType.zh_CN? _teachTaskType.EnumToString():_teachTaskType.EnumToEnglishString();
                    var oldTitle = BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.zh_CN ? previous.EnumToString() : previous.EnumToEnglishString();

                    // Only with zero or one child does the child's SelectedType follow the task
                    // type. With several children, each child keeps its own type.
                    if (ChildTaskViewModels.Count <= 1)
                    {
                        foreach (var item in ChildTaskViewModels)
                        {
                            item.SelectedType = current;
                        }
                    }
                    // Only a title that still equals the old default is renamed. For example, a
                    // title of the Preview name plus TaskExt becomes the Vote name plus TaskExt
                    // when switching to Vote. A title the teacher typed is kept.
                    if (!string.IsNullOrEmpty(TaskTitle)&&TaskTitle==oldTitle + TaskExt)
                    {
                        TaskTitle = current + TaskExt;  
                    }
                    // Refreshes the active-time and class summary strings after a type change.
                    SetBeenSetInfo();
                }
                RaisePropertyChanged("TeachTaskType");
            }
        }

        /// <summary>
        /// The task title shown in the editor. GetCurrentTeachTaskInfo trims it into the snapshot,
        /// and a single child is saved under the same title.
        /// </summary>
        private string _taskTitle;//任务标题

        public string TaskTitle
        {
            get { return _taskTitle; }
            set
            {
                _taskTitle = value;
                RaisePropertyChanged("TaskTitle");
            }
        }

        private ObservableCollection<ChildTaskViewModel> _childTaskViewModels;//子任务列表

        /// <summary>
        /// The editable child tasks in display order. GetCurrentTeachTaskInfo builds the saved
        /// child list from these view models, not from _currentTaskInfo.TeachChildTaskInfos.
        /// </summary>
        public ObservableCollection<ChildTaskViewModel> ChildTaskViewModels
        {
            get { return _childTaskViewModels ?? (_childTaskViewModels = new ObservableCollection<ChildTaskViewModel>()); }
            set
            {
                _childTaskViewModels = value;
                RaisePropertyChanged("ChildTaskViewModels");
            }
        }  

        /// <summary>
        /// True while the settings panel is open. SettingCommand_Execute sets it and
        /// CancelSettingCommand_Execute clears it.
        /// </summary>
        private bool _isSetting;//是否正在设置

        [IgnoreModifyCheck]
        public bool IsSetting
        {
            get { return _isSetting; }
            set
            {
                _isSetting = value;
                RaisePropertyChanged("IsSetting");
            }
        }

        private bool _isActiveTimePopupStayOpen;//活动时间窗口是否保持打开状态（为了让compbox弹出）

        public bool IsActiveTimePopupStayOpen
        {
            get { return _isActiveTimePopupStayOpen; }
            set
            {
                _isActiveTimePopupStayOpen = value;
                RaisePropertyChanged("IsActiveTimePopupStayOpen");
            }
        }

        private bool _isActiveTimeNoLimit;//是否不限活动时间

        /// <summary>
        /// The no-limit and custom radio buttons are kept mutually exclusive by these two setters.
        /// The order of assignments inside them matters, because each setter reads the other's
        /// backing field.
        /// </summary>
        public bool IsActiveTimeNoLimit
        {
            get { return _isActiveTimeNoLimit; }
            set
            {
                // The backing field is set before IsActiveTimeCustom is cleared below. Because of
                // that, the custom setter sees no-limit selected and just stores false instead of
                // reopening the popup.
                _isActiveTimeNoLimit = value;
                if (_isActiveTimeNoLimit)//选择了不限时间
                {
                    // No-limit resets the window to now until the same time tomorrow. For example,
                    // at 10:00 it becomes 10:00 today to 10:00 tomorrow, and that window is what
                    // later custom editing starts from.
                    ActiveStartTime = BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow();
                    ActiveEndTime = BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow().AddDays(1);
                    ActiveTimeSetting = string.Empty;
                    IsActiveTimeCustom = false;
                }
                else
                {
                    if (!IsActiveTimeCustom)
                    {
                        //由于通过代码将是否自定义时间赋值为false。虽然会触发绑定，但是是否自定义时间的命令执行逻辑设计为，当赋值为false的时候没有任何意义。这也符合单选按钮的行为。
                        //所以这时候，就必须将_IsActiveTimeNoLimit赋值为True。否则就会出现两个单选按钮都不可用。
                        _isActiveTimeNoLimit = true;
                        return;
                    }                    
                }
                RaisePropertyChanged("IsActiveTimeNoLimit");
            }
        }

        private bool _isActiveTimeCustom;//是否自定义活动时间

        /// <summary>
        /// Selecting custom time after load opens the time popup and snapshots the previous state
        /// for cancel. During load (IsLoaded false), the value is only stored, so InitTaskBaseInfo
        /// can select custom time without showing the popup.
        /// </summary>
        public bool IsActiveTimeCustom
        {
            get { return _isActiveTimeCustom; }
            set
            {
                if (value&&IsLoaded)
                {
                    // While the popup is already open, the snapshot is not taken again; otherwise
                    // a cancel would restore the times being edited instead of the previous ones.
                    if (!IsSetActiveTimeShow)
                    {
                        _oldActiveTimeStaus = _isActiveTimeCustom;
                        _oldStartTime = ActiveStartTime;
                        _oldEndTime = ActiveEndTime;
                        IsSetActiveTimeShow = true;
                        _isSetActiveTimeOk = false;
                        _isActiveTimeCustom = true;
                        // _isActiveTimeCustom is set to true before no-limit is cleared. This
                        // makes the IsActiveTimeNoLimit setter accept false instead of forcing
                        // itself back to true.
                        IsActiveTimeNoLimit = false;   
                    }
                }
                else
                {
                    // A false value that arrives after load while no-limit is not selected does
                    // not uncheck custom time. Custom stays selected, the popup reopens with a
                    // fresh snapshot, and the setter returns without raising a change.
                    if (!IsActiveTimeNoLimit && IsLoaded)//为了处理由前端逻辑赋值为false。
                    {
                        _isActiveTimeCustom = true;       
                        if (IsLoaded)
                        {
                            _oldActiveTimeStaus = _isActiveTimeCustom;
                            _oldStartTime = ActiveStartTime;
                            _oldEndTime = ActiveEndTime;
                            IsSetActiveTimeShow = true;
                            _isSetActiveTimeOk = false;
                        }
                        return;
                    }
                    _isActiveTimeCustom = value;
                }
                _isActiveTimeCustom = value;
                RaisePropertyChanged("IsActiveTimeCustom");
            }
        }

        private bool _isSetActiveTimeShow;//是否显示设置活动时间

        [IgnoreModifyCheck]
        public bool IsSetActiveTimeShow
        {
            get { return _isSetActiveTimeShow; }
            set
            {
                _isSetActiveTimeShow = value;
                if ((!_isSetActiveTimeShow) && (!_isSetActiveTimeOk))
                {
                    if (_oldActiveTimeStaus)
                    {
                        ActiveStartTime = _oldStartTime;
                        ActiveEndTime = _oldEndTime;
                    }
                    else
                    {
                        // No-limit is set first. The custom setter that follows then takes its
                        // plain branch and stores false, without reopening the popup.
                        IsActiveTimeNoLimit = true;
                        IsActiveTimeCustom = false;
                    }
                }
                RaisePropertyChanged("IsSetActiveTimeShow");
            }
        }

        private DateTime _activeStartTime;//活动时间开始时间

        /// <summary>
        /// Edited in the active-time popup. It is copied into each child through ActiveTimeChanged
        /// and into the snapshot by GetCurrentTeachTaskInfo.
        /// </summary>
        public DateTime ActiveStartTime
        {
            get { return _activeStartTime; }
            set
            {
                _activeStartTime = value;
                RaisePropertyChanged("ActiveStartTime");
            }
        }

        private DateTime _activeEndTime;//活动时间结束时间

        public DateTime ActiveEndTime
        {
            get { return _activeEndTime; }
            set
            {
                _activeEndTime = value;
                RaisePropertyChanged("ActiveEndTime");
            }
        }

        private string _activeTimeBeenSet;//活动时间备注

        /// <summary>
        /// Summary text built by SetBeenSetInfo: the no-limit label or "(start" + separator +
        /// "end)" in yyyy-MM-dd HH:mm form.
        /// </summary>
        [IgnoreModifyCheck]
        public string ActiveTimeBeenSet
        {
            get { return _activeTimeBeenSet; }
            set
            {
                _activeTimeBeenSet = value;
                RaisePropertyChanged("ActiveTimeBeenSet");
            }
        }

        private string _activeTimeSetting;//活动时间备注

        /// <summary>
        /// Text for the settings panel: the formatted start-to-end range, or empty after no-limit
        /// is chosen.
        /// </summary>
        [IgnoreModifyCheck]
        public string ActiveTimeSetting
        {
            get { return _activeTimeSetting; }
            set
            {
                _activeTimeSetting = value;
                RaisePropertyChanged("ActiveTimeSetting");
            }
        }

        private ObservableCollection<TeachClassInfo> _teachClasses;//教师可选班级列表

        /// <summary>
        /// Classes the teacher can choose from, filled by InitClass. Each entry carries its own
        /// IsSelected and IsVisiable state, which RefreshSuitClass turns into SuitClasses.
        /// </summary>
        public ObservableCollection<TeachClassInfo> TeachClasses
        {
            get { return _teachClasses ?? (_teachClasses = new ObservableCollection<TeachClassInfo>()); }
            set
            {
                _teachClasses = value;
                RaisePropertyChanged("TeachClasses");
            }
        }

        private List<TeachTaskSuitClass> _suitClasses;//选择的适用班级

        /// <summary>
        /// Rebuilt by RefreshSuitClass from the selected TeachClasses. GetCurrentTeachTaskInfo puts
        /// this list instance straight into the snapshot, and Validate requires it to be non-empty.
        /// </summary>
        public List<TeachTaskSuitClass> SuitClasses
        {
            get { return _suitClasses ?? (_suitClasses = new List<TeachTaskSuitClass>()); }
            set
            {
                _suitClasses = value;
                RaisePropertyChanged("SuitClasses");
            }
        }

        private string _suitClassesBeenSet;//选择的适用班级备注

        [IgnoreModifyCheck]
        public string SuitClassesBeenSet
        {
            get { return _suitClassesBeenSet; }
            set
            {
                _suitClassesBeenSet = value;
                RaisePropertyChanged("SuitClassesBeenSet");
            }
        }

        private Visibility _classGroupTipVisibility;//个人小组切换提示框是否显示

        [IgnoreModifyCheck]
        public Visibility ClassGroupTipVisibility
        {
            get { return _classGroupTipVisibility; }
            set
            {
                _classGroupTipVisibility = value;
                RaisePropertyChanged("ClassGroupTipVisibility");
            }
        }

        private string _classGroupTip;//个人小组切换提示消息

        [IgnoreModifyCheck]
        public string ClassGroupTip
        {
            get { return _classGroupTip; }
            set
            {
                _classGroupTip = value;
                RaisePropertyChanged("ClassGroupTip");
            }
        }

        private Visibility _saveAsVisibility;//另存为框可见性

        /// <summary>
        /// Visibility of the save-as panel. SaveAsCommand_Execute shows it; cancel, a server
        /// failure or a successful copy hide it. A validation failure leaves it open.
        /// </summary>
        public Visibility SaveAsVisibility
        {
            get { return _saveAsVisibility; }
            set
            {
                _saveAsVisibility = value;
                RaisePropertyChanged("SaveAsVisibility");
            }
        }

        private bool _canSaveAs;//能否另存为

        [IgnoreModifyCheck]
        public bool CanSaveAs
        {
            get { return _canSaveAs; }
            set
            {
                _canSaveAs = value;
                RaisePropertyChanged("CanSaveAs");
            }
        }

        private string _saveAsTitle;//另存为任务名称

        [IgnoreModifyCheck]
        public string SaveAsTitle
        {
            get { return _saveAsTitle; }
            set
            {
                _saveAsTitle = value;
                RaisePropertyChanged("SaveAsTitle");
            }
        }

        #region 界面逻辑命令

        private ICommand _addNewTaskCommand;//添加新任务命令

        public ICommand AddNewTaskCommand
        {
            get
            {
                return _addNewTaskCommand ?? (_addNewTaskCommand = new RelayCommand(AddNewTaskCommand_Execute));
            }
        }

        #endregion

        #region 界面任务操作命令

        private ICommand _browseCommand;//浏览命令

        public ICommand BrowseCommand
        {
            get
            {
                return _browseCommand ?? (_browseCommand = new RelayCommand(BrowseCommand_Execute));
            }
        }

        private ICommand _saveCommand;//保存命令

        public ICommand SaveCommand
        {
            get
            {
                return _saveCommand ?? (_saveCommand = new RelayCommand(SaveCommand_Execute));
            }
        }

        private ICommand _saveAsCommand;//另存为命令

        public ICommand SaveAsCommand
        {
            get
            {
                return _saveAsCommand ?? (_saveAsCommand = new RelayCommand(SaveAsCommand_Execute));
            }
        }

        private ICommand _saveToNewCommand;//另存为命令
        /// <summary>
        /// 对新的教学任务增加--另存为
        /// </summary>
        public ICommand SaveToNewCommand
        {
            get
            {
                return _saveToNewCommand ?? (_saveToNewCommand = new RelayCommand(SaveToNewCommand_Execute));
            }
        }

        private ICommand _saveAsOkCommand;//另存为保存Ok命令

        public ICommand SaveAsOkCommand
        {
            get
            {
                return _saveAsOkCommand ?? (_saveAsOkCommand = new RelayCommand(SaveAsOkCommand_Execute));
            }
        }

        private ICommand _saveAsCancelCommand;//另存为保存Cancel命令

        public ICommand SaveAsCancelCommand
        {
            get
            {
                return _saveAsCancelCommand ?? (_saveAsCancelCommand = new RelayCommand(SaveAsCancelCommand_Execute));
            }
        }

        private ICommand _cancelCommand;//取消被命令

        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(CancelCommand_Execute));
            }
        }

        #endregion

        #region 设置相关

        public ICommand _settingCommand;//设置命令

        public ICommand SettingCommand
        {
            get
            {
                return _settingCommand ?? (_settingCommand = new RelayCommand(SettingCommand_Execute));
            }
        }

        public ICommand _cancelSettingCommand;//取消设置命令

        public ICommand CancelSettingCommand
        {
            get
            {
                return _cancelSettingCommand ?? (_cancelSettingCommand = new RelayCommand(CancelSettingCommand_Execute));
            }
        }

        #endregion

        #region 活动时间相关

        private ICommand _setActiveTimeOkCommand;//设置活动时间OK命令

        public ICommand SetActiveTimeOkCommand
        {
            get
            {
                return _setActiveTimeOkCommand ?? (_setActiveTimeOkCommand = new RelayCommand(SetActiveTimeOkCommand_Execute));
            }
        }

        private ICommand _setActiveTimeCommand;//设置活动时间命令

        public ICommand SetActiveTimeCommand
        {
            get
            {
                return _setActiveTimeCommand ?? (_setActiveTimeCommand = new RelayCommand(SetActiveTimeCommand_Execute));
            }
        }

        #endregion

        #region 班级/小组相关

        private ICommand _cancelGroupCommand;//取消小组创建命令

        public ICommand CancelGroupCommand
        {
            get
            {
                return _cancelGroupCommand ?? (_cancelGroupCommand = new RelayCommand<object>(CancelGroupCommand_Execute));
            }
        }

        private ICommand _goGroupCommand;//跳转到小组创建命令

        public ICommand GoGroupCommand
        {
            get
            {
                return _goGroupCommand ?? (_goGroupCommand = new RelayCommand(GoGroupCommand_Execute));
            }
        }

        #endregion

        /// <summary>
        /// The tip and the save-as panel start hidden. Resource-added messages are subscribed here,
        /// so resources can be received before Loaded has run.
        /// </summary>
        public TeachTaskEditViewModel()
        {
            ClassGroupTipVisibility =Visibility.Collapsed;
            SaveAsVisibility = Visibility.Collapsed;
            //订阅资源操作的完成
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<resource>(SystemMsg.MSG_ADDRESOURCE, AddResorceCallback, this);
        }

        /// <summary>
        /// A resource added elsewhere goes to the last child task. With no children yet, the
        /// message is ignored.
        /// </summary>
        private void AddResorceCallback(resource res)
        {
            //增加末尾添加资源
            var child = ChildTaskViewModels.LastOrDefault();
            if (child == null)
            {
                return;
            }
            child.AddResources(res, false);
        }

        /// <summary>
        /// 初始化任务类型
        /// </summary>
        private void InitTaskType()
        {
            TaskTypeSelecteModels.Clear();
            // A new task takes the system type list based on Preview; an existing task takes the
            // list based on its own type. The list is cleared first, so reloading through
            // SaveToNewCommand_Execute does not duplicate entries.
            foreach (var taskType in (_isNewTask ? TeachTaskType.Preview : _currentTaskInfo.TeachTaskType).GetSystemTaskTypes())//排除课前的测试
            {
                TaskTypeSelecteModels.Add(new TeachTaskTypeSelecteModel()
                {
                    TeachTaskType = taskType,
                    TypeName = BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.zh_CN ? taskType.EnumToString() : taskType.EnumToEnglishString(),
                    IsSelected = false
                });
            } 
        }

        /// <summary>
        /// 加载教师任教班级列表
        /// </summary>
        private void InitClass()
        {
            TeachClasses.Clear();
            var classListReq = new GetTeachClassReq();
            // Requests the classes of the logged-in teacher by user account. The call is
            // synchronous, and the list is cleared before it is filled again.
            classListReq.teacherId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            GetTeachClassListRsp resp;
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTeachClassReq, GetTeachClassListRsp>().GetJsonData(classListReq, out resp, true))
            {
                if (resp != null && resp.classList != null)
                {
                    foreach (var teachClassInfo in resp.classList)
                    {
                        // studentNum is compared as text, so only the exact string "0" is
                        // excluded. Duplicates are skipped by classId, but only when the incoming
                        // classId is non-empty.
                        if((teachClassInfo.studentNum!= "0") && (!TeachClasses.Any(c => !string.IsNullOrEmpty(teachClassInfo.classId)&&c.classId == teachClassInfo.classId)))//只添加班级人数大于0的班级
                        {
                            TeachClasses.Add(teachClassInfo);
                        }
                    }
                }
            }
            else
            {
                // On failure the list stays empty. InitSuitClass then selects nothing, and
                // Validate rejects a save for having no applicable class.
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.LOCAL, "获取任教班级失败");
            }
        }

        /// <summary>
        /// 初始化任务基本信息
        /// </summary>
        private void InitTaskBaseInfo()
        {
            // A new task is given the Personal category, the first available type (or Introduction
            // if there is none), a default title and one default child. An existing task is copied
            // from _currentTaskInfo. The active time is set up in both cases.
            if (_isNewTask)//新建任务
            {
                CanSaveAs = false;
                //任务类型
                SetTaskCategory(TeachTaskCategory.Personal);
                if (TaskTypeSelecteModels.Any())
                {
                    // No child view model exists yet at this point, so the setter only updates the
                    // type and the summaries. The title is then set directly below.
                    TeachTaskType = TaskTypeSelecteModels[0].TeachTaskType;                   
                    TaskTypeSelecteModels[0].IsSelected = true;
                }
                else
                {
                    TeachTaskType = TeachTaskType.Introduction;
                }
                var typeName = TeachTaskType.GetTeachTaskNameByTeachTaskType();
                TaskTitle = typeName + TaskExt;
                //添加一个子任务
                var childTask = new TeachChildTaskInfo()
                {
                    TeachTaskType = TeachTaskType,
                    SecondTeachTaskType = TeachTaskType.GetActivityTypeByTeachTaskType(),
                    SortNumber = 1,
                    Description = "",
                    Title = DefaultChildTitle + 1,
                    IsNewTask = true,
                    MaxResourceCount = TeachTaskType.GetMaxResourceCountByTeachTaskType(),
                    MaxPaperCount = TeachTaskType.GetMaxPaperCountByTeachTaskType(),
                    MaxVideoCount = TeachTaskType.GetMaxVideoCountByTeachTaskType(),
                    MaxMapCount = TeachTaskType.GetMaxMindMapCountByTeachTaskType(),
                    IsSupportScoreVote = SystemConfigUtils.IsSupportScoreVote()//把支持评分的相关的配置信息带过去
                };
                // A new vote child starts with two choice items numbered 1 and 2. Any other type
                // has its vote item list emptied.
                if (TeachTaskType == TeachTaskType.Vote)//投票类型
                {
                    childTask.IsChoiceType = true;
                    childTask.VoteItems.Add(new VoteItem()
                    {
                        IsChoiceType = true,
                        ItemNumber = 1,
                    });
                    childTask.VoteItems.Add(new VoteItem()
                    {
                        IsChoiceType = true,
                        ItemNumber = 2,
                    });
                }
                else
                {
                    childTask.VoteItems.Clear();
                }
                // The default child is added both to the shared task model and to a child view
                // model created in the new-task state.
                _currentTaskInfo.TeachChildTaskInfos.Add(childTask);
                var childTaskViewModel = new ChildTaskViewModel(childTask, _currentTaskInfo.TeachTaskPart, true);//_currentTaskInfo.TeachTaskPart对任务的子任务来源记录
                childTaskViewModel.IsLoaded = true;
                ChildTaskViewModels.Add(childTaskViewModel);
            }
            else//已有任务
            {
                CanSaveAs = true;
                SetTaskCategory(_currentTaskInfo.TeachTaskCategory);
                // If the saved type is missing from TaskTypeSelecteModels, nothing is selected and
                // TeachTaskType keeps its current value.
                SetTaskType(_currentTaskInfo.TeachTaskType);
                TaskTitle = _currentTaskInfo.TaskTitle;   
                foreach (var childTask in _currentTaskInfo.TeachChildTaskInfos)
                {
                    var childTaskViewModel=new ChildTaskViewModel(childTask,_currentTaskInfo.TeachTaskPart, false);
                    childTaskViewModel.IsLoaded = true;
                    ChildTaskViewModels.Add(childTaskViewModel);
                }
            }
            // A no-limit task takes the no-limit branch, which sets the window to now plus one
            // day. Otherwise custom time is selected. Because IsLoaded is still false, that
            // selection only stores the flag and does not open the popup.
            if (_currentTaskInfo.IsActiveTimeNoLimit)
            {
                IsActiveTimeNoLimit = _currentTaskInfo.IsActiveTimeNoLimit;
            }
            else
            {
                IsActiveTimeCustom = true;
                if (_isNewTask)
                {
                    // A new custom-time task starts with a one-day window from now, written back
                    // into the task model as well. An existing task keeps its saved times.
                    ActiveStartTime = BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow();
                    ActiveEndTime = BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow().AddDays(1);
                    _currentTaskInfo.ActiveStartTime = ActiveStartTime;
                    _currentTaskInfo.ActiveEndTime = ActiveEndTime;
                }
                else
                {
                    ActiveStartTime = _currentTaskInfo.ActiveStartTime;
                    ActiveEndTime = _currentTaskInfo.ActiveEndTime;
                }              
            }
            // Children receive the active time only after it has been settled above.
            ActiveTimeChanged();
        }

        /// <summary>
        /// 初始化适用班级
        /// </summary>
        private void InitSuitClass()
        {
            // A new task preselects classes by category. An existing task reselects its saved
            // classes by classId and restores their visibility. Saved classes that are no longer
            // in TeachClasses are not selected and so drop out of SuitClasses.
            if (_isNewTask)//新建任务
            {
                SetAllClassSelected();
                SetAllClassVisiable();
            }
            else//已有任务
            {
                SetAllClassVisiable();//现有业务中将课程的的版本修改了之后，以前的任务扔要可见
                if (_currentTaskInfo != null && _currentTaskInfo.SuitClasses != null)
                {
                    foreach (var suitClass in _currentTaskInfo.SuitClasses)
                    {
                        var teachClass= TeachClasses.FirstOrDefault(t => t.classId == suitClass.ClassId);
                        if (teachClass != null)
                        {
                            teachClass.IsSelected = true;
                            teachClass.IsVisiable = suitClass.IsVisiable;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置班级列表可见性
        /// </summary>
        private void SetAllClassVisiable()
        {
            //对于预览课测试，自测两种教学任务    都是可见
            if (TeachTaskCategory == TeachTaskCategory.Personal)
            {
                // For personal tasks, every class is visible unless the task part is
                // ClassFixedPreview, in which case all are hidden.
                foreach (var teachClassInfo in TeachClasses)
                {
                    teachClassInfo.IsVisiable = _currentTaskInfo.TeachTaskPart != TeachTaskPart.ClassFixedPreview;
                }
            }
            else
            {
                // For cooperation tasks, only group entries are updated. Non-group classes keep
                // the visibility they already had.
                foreach (var teachClassInfo in TeachClasses)
                {
                    if (teachClassInfo.IsGroup)
                    {
                        teachClassInfo.IsVisiable = _currentTaskInfo.TeachTaskPart != TeachTaskPart.ClassFixedPreview;
                    }                  
                }
            }
        }

        /// <summary>
        /// 设置班级列表全部为选中状态
        /// </summary>
        private void SetAllClassSelected()
        {
            // Personal selects every class. Cooperation selects group entries only and deselects
            // all the other classes.
            if (TeachTaskCategory == TeachTaskCategory.Personal)
            {
                foreach (var teachClassInfo in TeachClasses)
                {
                   teachClassInfo.IsSelected = true;
                }
            }
            else
            {
                foreach (var teachClassInfo in TeachClasses)
                {
                    teachClassInfo.IsSelected =teachClassInfo.IsGroup;
                }
            }
        }

        /// <summary>
        /// 刷新适用班级列表
        /// 如果没有修改isClassChanged为false，有修改为true
        /// </summary>
        private void RefreshSuitClass(bool isLoad,out bool isClassChanged)
        {
            // Each selected class becomes a TeachTaskSuitClass. studentNum must parse as an
            // integer here, because int.Parse is used.
            var selectedClasses = TeachClasses.Where(t => t.IsSelected).ToList();
            var resClasses = new List<TeachTaskSuitClass>();
            foreach (var checkClass in selectedClasses)
            {
                var suitClass = new TeachTaskSuitClass();
                suitClass.ClassId = checkClass.classId;
                suitClass.ClassName = checkClass.className;
                suitClass.IsVisiable = checkClass.IsVisiable;
                suitClass.IsGroup = checkClass.IsGroup;
                suitClass.StudentNum = int.Parse(checkClass.studentNum);
                resClasses.Add(suitClass);
            }
            // During load, SuitClasses is replaced and no change is reported.
            if (isLoad)
            {
                isClassChanged = false;
                SuitClasses = resClasses;
            } 
            else
            {
                // After load, a different count means changed. With the same count, the result is
                // changed only if an old ClassId is missing from the new list. For example, old
                // {A,B} and new {A,C} is changed, while {A,B} reordered as {B,A} is not.
                if (resClasses.Count != SuitClasses.Count)
                {
                    isClassChanged = true;
                }
                else
                {
                    if (SuitClasses.Count == 0)
                    {
                        isClassChanged = false;
                    }
                    else
                    {
                        isClassChanged = false;
                        foreach (var teachTaskSuitClass in SuitClasses.Where(teachTaskSuitClass => resClasses.All(c => c.ClassId != teachTaskSuitClass.ClassId)))
                        {
                            isClassChanged = true;
                        }
                    }
                }
                // The list is replaced even when the set is unchanged, so later reads see the
                // current visibility and student counts.
                SuitClasses = resClasses;
            }
        }

        /// <summary>
        /// 设置子任务可用对象
        /// </summary>
        private void SetAppliableObject(bool isInit,bool isCategoryChanged,bool isSuitChanged)
        {
            // Each child recomputes its applicable objects from the current category and
            // SuitClasses. The three flags tell it whether this is initial load, a category change
            // or a class change.
            foreach (var childTask in ChildTaskViewModels)
            {
                childTask.ResetApplicableObject(isInit,isCategoryChanged, isSuitChanged, TeachTaskCategory, SuitClasses);
            }
        }

        /// <summary>
        /// 刷新资源中心
        /// </summary>
        private void RefreshResourceCenter()
        {
            // Collects each child type once. For example, children of types Vote, Test and Vote
            // give [Vote, Test]. The resource center is then switched to the scene the resource
            // type service picks for that set.
            var teachTaskTypes=new List<TeachTaskType>();
            foreach (var item in ChildTaskViewModels)
            {
                if (!teachTaskTypes.Contains(item.CurrentTeachChildTaskInfo.TeachTaskType))
                {
                    teachTaskTypes.Add(item.CurrentTeachChildTaskInfo.TeachTaskType);
                }
            }
            var resType=BusinessFactory.GetInstance().GetResourceTypeService().GetResourceCenterJointByTaskType(teachTaskTypes);
            ResourceCenterFactory.ResourceCenterService.ChangeCurrentScene(resType);
        }

        /// <summary>
        /// 任务修改切换操作整体用来切换个人小组的操作可用性（比如执行结束的时候）
        /// </summary>
        private void TeachTaskCategoryChanged()
        {          
            // Ignored before IsLoaded. After load, classes are reselected for the new category,
            // SuitClasses is rebuilt, and the children are told the category changed. The
            // class-change result is not needed here.
            if (IsLoaded)
            {
                SetAllClassSelected();
                //这里不用关心任何情况下都新增了班级，仅用关系每次刷新的班级都会并在之前已经选中的班级列表中。
                bool isClassChanged;
                RefreshSuitClass(false, out isClassChanged);
                //修改子任务的可用对象
                SetAppliableObject(false,true, false);
            }
        }

        /// <summary>
        /// 刷新任务信息
        /// </summary>
        private CourseTaskInfoQuery UpdateTeachTask(string taskId)
        {
            // Returns null for an empty id or a failed request. On success, the server's id, task
            // code and version are stored in _currentTaskInfo, so the next snapshot updates the
            // same record.
            if (string.IsNullOrEmpty(taskId))
            {
                return null;
            }
            var jsonDataService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTaskInfoReq, GetTaskInfoResp>();
            var req = new GetTaskInfoReq();
            req.courseTaskId = taskId;
            GetTaskInfoResp resp;
            if (jsonDataService.GetJsonData(req,out resp,true) && resp != null && resp.courseTask!=null)
            {
                _currentTaskInfo.TaskId = resp.courseTask.courseTaskId;
                _currentTaskInfo.TaskCode = resp.courseTask.taskCode;
                _currentTaskInfo.VersionNum = resp.courseTask.versionNum;
                return resp.courseTask;
            }
            return null;
        }
        /// <summary>
        /// 获取当前类型的教学任务对应的model
        /// </summary>
        /// <returns></returns>
        private TeachTaskInfo GetCurrentTeachTaskInfo()
        {
            // Builds a fresh TeachTaskInfo from the editor state and the identity fields of
            // _currentTaskInfo. This snapshot is what Browse, Save and save-as send.
            var taskInfo = new TeachTaskInfo();
            taskInfo.TaskId = _currentTaskInfo.TaskId;
            taskInfo.TaskCode = _currentTaskInfo.TaskCode;
            taskInfo.VersionNum = _currentTaskInfo.VersionNum;
            taskInfo.TaskTitle = TaskTitle.Trim();
            taskInfo.TeachTaskType = TeachTaskType;
            taskInfo.TeachTaskCategory = TeachTaskCategory;
            taskInfo.TeachTaskPart = _currentTaskInfo.TeachTaskPart;
            taskInfo.PackageId = _currentTaskInfo.PackageId;
            taskInfo.SortNumber = taskInfo.SortNumber;
            taskInfo.SuitClasses = SuitClasses;  
            taskInfo.IsActiveTimeNoLimit = IsActiveTimeNoLimit;
            taskInfo.ActiveStartTime = ActiveStartTime;
            taskInfo.ActiveEndTime = ActiveEndTime;
            taskInfo.Status = _currentTaskInfo.Status;
            taskInfo.TermId = _currentTaskInfo.TermId;
            taskInfo.SchoolSection = _currentTaskInfo.SchoolSection;
            taskInfo.GradeId = _currentTaskInfo.GradeId;
            taskInfo.SubjectId = _currentTaskInfo.SubjectId;
            taskInfo.SortNumber= _currentTaskInfo.SortNumber;
            foreach (var childTaskViewModel in ChildTaskViewModels)
            {
                // Each child's data is passed through JsonConvertUtils.CopyObject before its
                // title, description and vote items are normalised.
                var child = JsonConvertUtils.CopyObject(childTaskViewModel.CurrentTeachChildTaskInfo);
                child.Title = childTaskViewModel.CurrentTeachChildTaskInfo.Title.Trim();
                child.Description = child.Description.XTextToText(); //处理开头的 "\n "为 ""
                // A description that is only "<br>" counts as empty, so the required-text checks
                // in ChildTaskValidate treat it as missing. Vote item contents are handled the
                // same way.
                child.Description = child.Description == "<br>" ? "" : child.Description;
                foreach (var item in child.VoteItems)
                {
                    item.ItemContent = item.ItemContent.XTextToText();//处理开头的 "\n "为 ""
                    item.ItemContent = item.ItemContent == "<br>" ? "" : item.ItemContent;
                }
                taskInfo.TeachChildTaskInfos.Add(child);
            }
            // With exactly one child, the child is saved under the task title.
            if (taskInfo.TeachChildTaskInfos.Count == 1)//主子任务同名
            {
                taskInfo.TeachChildTaskInfos[0].Title = taskInfo.TaskTitle;
            }
            return taskInfo;
        }

        /// <summary>
        /// 检查班级取现是否合理（如果有其他班级，就提示需要转换到小组，选择小组后要直接切换为小组界面）
        /// </summary>
        private void CheckClass()
        {
            // Lists every non-group class, each wrapped in quotes and followed by the list
            // separator. For example, classes X and Y give "'X'、'Y'、" between the prefix and the
            // tail. If every class is a group, no tip is shown.
            var classTip = LanguageFactory.LanguageKeys.TeachTaskPlayer_YourTeachClass;
            var tail = LanguageFactory.LanguageKeys.GlobalLanguage_No1GruopNoCollaborationTask;
            string tip = "";
            foreach (var teachClassInfo in TeachClasses)
            {
                if (!teachClassInfo.IsGroup)
                {
                    string className = "'" + teachClassInfo.className +"'、";
                    tip += className;
                }
            }
            if (!string.IsNullOrEmpty(tip))
            {
                ClassGroupTip = classTip + tip + tail;
                ClassGroupTipVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 设置任务的类型（个人、个人小组）
        /// </summary>
        /// <param name="teachTaskCategory"></param>
        private void SetTaskCategory(TeachTaskCategory teachTaskCategory)
        {
            // Cooperation first clears IsPersonal, which may show the group tip, and then sets the
            // category. Values other than Personal and Cooperation are treated as Personal.
            switch (teachTaskCategory)
            {
                case TeachTaskCategory.Personal:
                    IsPersonal = true;
                    break;
                case TeachTaskCategory.Cooperation:
                    IsPersonal = false;
                    TeachTaskCategory = TeachTaskCategory.Cooperation;
                    break;
                default:
                    IsPersonal = true;
                    break;
            }
        }

        /// <summary>
        /// Marks the matching type entry as selected and applies the type. An unknown type changes
        /// nothing.
        /// </summary>
        public void SetTaskType(TeachTaskType teachTaskType)
        {
            var selectType= TaskTypeSelecteModels.FirstOrDefault(t => t.TeachTaskType == teachTaskType);
            if (selectType != null)
            {
                selectType.IsSelected = true;
                TeachTaskType = teachTaskType;
            }
        }

        private void SetTitleVisibility()
        {
            // Child titles are hidden while there are zero or one children, because a single child
            // is saved under the task title.
            var visibility = ChildTaskViewModels.Count <= 1 ? Visibility.Collapsed : Visibility.Visible;
            foreach (var item in ChildTaskViewModels)
            {
                item.TitleVisibility = visibility;
            }
        }

        /// <summary>
        /// 设置设置的默认值
        /// </summary>
        private void SetSettingInfo()
        {
            //活动时间
            if (!IsActiveTimeNoLimit)
            {
                var activeStartTimeStr = ActiveStartTime.ToString("yyyy-MM-dd HH:mm");
                var activeEndTimeStr = ActiveEndTime.ToString("yyyy-MM-dd HH:mm");
                ActiveTimeSetting = string.Format(LanguageFactory.LanguageKeys.TeachTaskPlayer_ToFormat,activeStartTimeStr ,activeEndTimeStr);
            }
        }

        /// <summary>
        /// 设置设置的描述信息
        /// </summary>
        private void SetBeenSetInfo()
        {
            //活动时间
            if (IsActiveTimeNoLimit)
            {
                ActiveTimeBeenSet = LanguageFactory.LanguageKeys.GlobalLanguage_NoLimit;
            }
            else
            {
                var activeStartTimeStr = ActiveStartTime.ToString("yyyy-MM-dd HH:mm");
                var activeEndTimeStr = ActiveEndTime.ToString("yyyy-MM-dd HH:mm");
                string To = LanguageFactory.LanguageKeys.GlobalLanguage_To;
                ActiveTimeBeenSet = "(" + activeStartTimeStr + To + activeEndTimeStr + ")";       
            }
            //适用班级 
            SuitClassesBeenSet = string.Empty;
            // Classes are joined with a full-width comma and no trailing separator. For example, A
            // shown and B hidden give "A" + display label + "，" + "B" + hide label.
            for (var index = 0; index < SuitClasses.Count; index++)
            {
                var visible = SuitClasses[index].IsVisiable ? LanguageFactory.LanguageKeys.TeachTaskPlayer_Display : LanguageFactory.LanguageKeys.TeachTaskPlayer_UnDisplay;
                if (index == SuitClasses.Count - 1)
                {
                    SuitClassesBeenSet +=SuitClasses[index].ClassName + visible ;
                }
                else
                {
                    SuitClassesBeenSet += SuitClasses[index].ClassName + visible + "，";
                }
            }
        }

        /// <summary>
        /// 设置活动时间
        /// </summary>
        private void ActiveTimeChanged()
        {
            // The same TaskActivityTimeInfo instance is handed to every child view model.
            var taskActivetyTimeInfo = GetCurrentActivetyTimeinfo();
            foreach (var childTaskViewModel in ChildTaskViewModels)
            {
                childTaskViewModel.SetActiveTime(taskActivetyTimeInfo);
            }
        }

        /// <summary>
        /// 当前的活动时间对象
        /// </summary>
        /// <returns></returns>
        private TaskActivityTimeInfo GetCurrentActivetyTimeinfo()
        {
            return new TaskActivityTimeInfo()
            {
                IsActiveTimeNoLimit=IsActiveTimeNoLimit,
                ActiveStartTime=ActiveStartTime,
                ActiveEndTime=ActiveEndTime
            };
        }

        /// <summary>
        /// 子任务的验证
        /// </summary>
        /// <param name="childTaskInfo"></param>
        /// <param name="valiResult"></param>
        /// <returns></returns>
        private bool ChildTaskValidate(TeachChildTaskInfo childTaskInfo,out string valiResult)
        {
            // Checks run in order and the first failure's message is returned. The title must be 1
            // to 20 characters, and the description must be at most 1000 by ComputeContentLength.
            if (string.IsNullOrEmpty(childTaskInfo.Title))
            {
                valiResult = LanguageFactory.LanguageKeys.TeachTaskPlayer_SubTaskTitleCantEmpty;
                return false;
            }
            if (childTaskInfo.Title.Length > 20)
            {
                valiResult = LanguageFactory.LanguageKeys.TeachTaskPlayer_SubTaskTitleMax20;
                return false;
            }
            //任务描述
            if ((!string.IsNullOrEmpty(childTaskInfo.Description))&&(childTaskInfo.Description.ComputeContentLength() > 1000))
            {
                valiResult = LanguageFactory.LanguageKeys.TeachTaskPlayer_TaskDescriptionMax1000;
                return false;
            }
            //按任务类型验证
            switch (childTaskInfo.TeachTaskType)
            {
                case TeachTaskType.MicroLesson://五分钟微课视频

                    #region 微课任务子任务分支

                    // A micro-lesson child needs at least one video. Test, resource, mind-map and
                    // drawing-board children need at least one resource. Other types have no
                    // content requirement here.
                    if (childTaskInfo.Videos.Count == 0)
                    {
                        valiResult = LanguageFactory.LanguageKeys.TeachTaskPlayer_MicroCurriculumTaskRefReq;
                        return false;
                    }
                    break;

                #endregion

                // For a vote, the description is the vote question and must be filled in. Every
                // option needs text of at most 200 by content length.
                case TeachTaskType.Vote://投票

                    #region 投票分支

                    //投选题
                    if (string.IsNullOrEmpty(childTaskInfo.Description))
                    {
                        //投票题
                        valiResult = LanguageFactory.LanguageKeys.TeachTaskPlayer_VoteSubjectCantEmpty;
                        return false;
                    }
                    //投选项
                    if (childTaskInfo.VoteItems.Any(i => string.IsNullOrEmpty(i.ItemContent)))
                    {
                        valiResult = LanguageFactory.LanguageKeys.TeachTaskPlayer_VoteOptionContentCantEmpty;
                        return false;
                    }
                    foreach (var item in childTaskInfo.VoteItems)
                    {
                        if (HtmlUtils.ComputeContentLength(item.ItemContent) > 200)
                        {
                            string itemLength = LanguageFactory.LanguageKeys.TeachTaskPlayer_VoteItemLengthTips;
                            valiResult = string.Format(itemLength, childTaskInfo.Title, item.ItemNumber);
                            return false;
                        }
                    }
                    //多选
                    if (childTaskInfo.IsMultipleChoice && !string.IsNullOrEmpty(childTaskInfo.MaxChoiceCount))
                    {
                        int maxChoice;
                        if (int.TryParse(childTaskInfo.MaxChoiceCount, out maxChoice))
                        {
                            if (maxChoice > childTaskInfo.VoteItems.Count)
                            {
                                valiResult = LanguageFactory.LanguageKeys.TeachTaskPlayer_VoteMultChoiceCantGreate;
                                return false;
                            }
                            if (maxChoice < 0)
                            {
                                valiResult = LanguageFactory.LanguageKeys.TeachTaskPlayer_VoteChoiceShouldInt;
                                return false;
                            }
                        }
                        else
                        {
                            valiResult = LanguageFactory.LanguageKeys.TeachTaskPlayer_VoteNumbChoiceErr;
                            return false;
                        }
                    }
                    break;

                #endregion

                case TeachTaskType.Test://测试
                    if (childTaskInfo.Resources.Count == 0)
                    {
                        valiResult = LanguageFactory.LanguageKeys.TeachTaskPlayer_TestTaskRequire;
                        return false;
                    }
                    break;
                case TeachTaskType.ResourceTask://资源类型
                    if (childTaskInfo.Resources.Count == 0)
                    {
                        valiResult = LanguageFactory.LanguageKeys.TeachTaskPlayer_ResTaskLeast1Res;
                        return false;
                    }
                    break;
                case TeachTaskType.MindMap://思维导图
                    if (childTaskInfo.Resources.Count == 0)
                    {
                        valiResult = LanguageFactory.LanguageKeys.TeachTaskPlayer_MindMapTaskRequires;
                        return false;
                    }
                    break;
                case TeachTaskType.GeoPanel://画板
                    if (childTaskInfo.Resources.Count == 0)
                    {
                        valiResult = LanguageFactory.LanguageKeys.TeachTaskPlayer_GeoPanelNeedOne;
                        return false;
                    }
                    break;
            }
            valiResult = string.Empty;
            return true;
        }

        /// <summary>
        /// 任务的完整性验证
        /// </summary>
        /// <param name="teachTaskInfo">要检查的对象</param>
        /// <param name="valiResult">问题</param>
        /// <returns>合法返回True</returns>
        private bool Validate(TeachTaskInfo teachTaskInfo, out string valiResult)
        {
            //标题
            if (string.IsNullOrEmpty(teachTaskInfo.TaskTitle.Trim()))
            {
                valiResult = LanguageFactory.LanguageKeys.TeachTaskPlayer_TaskTitleCantEmpty;
                return false;
            }
            if (teachTaskInfo.TaskTitle.Length > 20)
            {
                valiResult = LanguageFactory.LanguageKeys.TeachTaskPlayer_SubTaskTitleMax20;
                return false;
            }
            if (!teachTaskInfo.IsActiveTimeNoLimit)
            {
                //活动时间
                var timeSpan = teachTaskInfo.ActiveEndTime - teachTaskInfo.ActiveStartTime;
                if (timeSpan.TotalMinutes < 1)
                {
                    valiResult = LanguageFactory.LanguageKeys.TeachTaskPlayer_EndTimeCantLessStartTime;
                    return false;
                }
                timeSpan = teachTaskInfo.ActiveEndTime - BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow();
                if (timeSpan.TotalMinutes < 1)
                {
                    valiResult = LanguageFactory.LanguageKeys.TeachTaskPlayer_EndTimeCantLessCurTime;
                    return false;
                }
                if (!teachTaskInfo.IsActiveTimeNoLimit)
                {
                    //每个子任务的活动时间不能小于作答时间
                    foreach (TeachChildTaskInfo childTask in teachTaskInfo.TeachChildTaskInfos)
                    {
                        if (!childTask.IsAnswerTimeNoLimit)
                        {
                            timeSpan = teachTaskInfo.ActiveEndTime - teachTaskInfo.ActiveStartTime;
                            if (timeSpan.TotalMinutes < childTask.AnswerTime)
                            {
                                valiResult = childTask.Title +":"+ LanguageFactory.LanguageKeys.TeachTaskPlayer_TimeLessAnswerTime;                                
                                return false;
                            }
                        }
                    }
                }
            }

            //适用班级
            if (!teachTaskInfo.SuitClasses.Any())
            {
                valiResult = LanguageFactory.LanguageKeys.TeachTaskPlayer_SelectLeastOneClass;
                return false;
            }
            foreach (var childTask in teachTaskInfo.TeachChildTaskInfos)
            {
                if (!ChildTaskValidate(childTask, out valiResult))
                {
                    return false;
                }
            }
            valiResult = string.Empty;
            return true;
        }

        #region 命令

        private void AddNewTaskCommand_Execute()
        {
            // The new child gets the next sort number and a default title. With two children, it
            // gets SortNumber 3 and the prefix followed by 3. Its limits come from the current
            // task type, and a vote child starts with two options.
            var childTask =new TeachChildTaskInfo();
            childTask.TeachTaskType = TeachTaskType;
            childTask.SortNumber = ChildTaskViewModels.Count + 1;
            childTask.SecondTeachTaskType = TaskTypeUtils.GetActivityTypeByTeachTaskType(TeachTaskType);
            childTask.IsSupportScoreVote = SystemConfigUtils.IsSupportScoreVote();//把支持评分的相关的配置信息带过去
            childTask.MaxResourceCount = TeachTaskResourceCountUtils.GetMaxResourceCountByTeachTaskType(TeachTaskType);//资源最大值
            childTask.MaxPaperCount = TeachTaskResourceCountUtils.GetMaxPaperCountByTeachTaskType(TeachTaskType); //试卷最大值
            childTask.MaxVideoCount = TeachTaskResourceCountUtils.GetMaxVideoCountByTeachTaskType(TeachTaskType);//视频最大值
            childTask.MaxMapCount = TeachTaskResourceCountUtils.GetMaxMindMapCountByTeachTaskType(TeachTaskType);//微思考导图最大值
            childTask.IsNewTask = true;
            childTask.Title = DefaultChildTitle + (ChildTaskViewModels.Count + 1);
            childTask.IsSupportScoreVote = SystemConfigUtils.IsSupportScoreVote();//把支持评分的相关的配置信息带过去
            if (TeachTaskType == TeachTaskType.Vote)//投票类型
            {
                childTask.IsChoiceType = true;
                childTask.VoteItems.Add(new VoteItem()
                {
                    IsChoiceType = true,
                    ItemNumber = 1,
                });
                childTask.VoteItems.Add(new VoteItem()
                {
                    IsChoiceType = true,
                    ItemNumber = 2,
                });
            }
            else
            {
                childTask.VoteItems.Clear();
            }
            var taskActivetyTimeInfo = GetCurrentActivetyTimeinfo();

            // This child exists only as a view model and is not added to
            // _currentTaskInfo.TeachChildTaskInfos. That is enough because snapshots are built
            // from ChildTaskViewModels.
            var childTaskViewModel = new ChildTaskViewModel(childTask, _currentTaskInfo.TeachTaskPart, true);
            // Applicable objects and active time are set before the child joins the list. Title
            // visibility, summaries and the resource center are then refreshed for the larger
            // list.
            childTaskViewModel.ResetApplicableObject(true,false,false,TeachTaskCategory,SuitClasses);
            childTaskViewModel.SetActiveTime(taskActivetyTimeInfo);
            ChildTaskViewModels.Add(childTaskViewModel);
            SetTitleVisibility();
            SetBeenSetInfo();
            RefreshResourceCenter();
        }

        /// <summary>
        /// Previews the current unsaved edits in a modal player. Nothing happens if the player
        /// service factory or the player cannot be obtained.
        /// </summary>
        private void BrowseCommand_Execute()
        {
            var teachTaskPlayerServiceFactory = CoreFactory.GetInstance().GetServiceFactory<ITeachTaskPlayerServiceFactory>();
            if (teachTaskPlayerServiceFactory == null)
            {
                return;
            }
            // The snapshot is marked as opened from the edit view, in fixed browse mode and in a
            // browse usage environment.
            var taskInfo = GetCurrentTeachTaskInfo();
            //浏览状态
            taskInfo.AddInfo = TaskBroweOpenType.FromEditView;
            //浏览模式
            taskInfo.TeachTaskShowType = TeachTaskShowType.FixedBrowse;
            //浏览类型
            taskInfo.TeachTaskUsageEnvironment = TeachTaskUsageEnvironment.Browse;
            var playerService = teachTaskPlayerServiceFactory.GetTeachTaskPlayerService(taskInfo, ContextService.CurrentLessonPackage, "");
            if (playerService == null)
            {
                return;
            }
            Window window = null;
            // With no owning window service, the dialog is shown without an owner.
            if (OwnWindowService != null)
            {
                window = OwnWindowService.GetOwnWindow();
            }
            //如果找不到窗口设置为null，就表示没有父窗体
            playerService.ShowAsDialog(window);
        }

        /// <summary>
        /// 保存
        /// </summary>
        private void SaveCommand_Execute()
        {
            // An existing task with no changes only gets a prompt. New tasks always go to Save.
            // After a successful save, the editor is closed through _currentTaskInfo.Close().
            if (!IsModified && (!_isNewTask))
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.TeachTaskPlayer_CurTaskWithoutModify, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            }
            else
            {
                if (Save())
                {
                    if (_currentTaskInfo != null)
                    {
                        _currentTaskInfo.Close();
                    }
                }
            }
        }

        /// <summary>
        /// 保存新的以点击另存为保存
        /// </summary>
        private void SaveToNewCommand_Execute()
        {
            // After a successful save, the editor is reset to a blank new task and reloaded
            // instead of being closed.
            if (!IsModified && (!_isNewTask))
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.TeachTaskPlayer_CurTaskWithoutModify, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            }
            else
            {
                if (Save())
                {
                    //保存为新任务
                    _isNewTask = true;
                    // IsLoaded is cleared before the reload so that the category, type and
                    // custom-time setters behave as they do during first load. The task identity,
                    // status, times and children are cleared so the next save creates a new task.
                    IsLoaded = false;
                    ChildTaskViewModels.Clear();
                    _currentTaskInfo.TaskId = string.Empty;
                    _currentTaskInfo.PackageId = string.Empty;
                    _currentTaskInfo.Status = "1";
                    _currentTaskInfo.TaskCode = string.Empty;
                    _currentTaskInfo.VersionNum = string.Empty;
                    _currentTaskInfo.IsActiveTimeNoLimit = true;
                    _currentTaskInfo.ActiveStartTime = new DateTime();
                    _currentTaskInfo.ActiveEndTime = new DateTime();
                    _currentTaskInfo.TeachChildTaskInfos.Clear();
                    IsActiveTimeNoLimit = true;
                    //重新加载
                    Loaded();
                    SetActive();
                }
            }
        }

        private void SaveAsCommand_Execute()
        {
            // Proposes the current title plus the copy suffix as the name of the copy.
            SaveAsTitle = TaskTitle +LanguageFactory.LanguageKeys.TeachTaskPlayer_CopyName;
            SaveAsVisibility = Visibility.Visible;
        }

        private void SaveAsCancelCommand_Execute()
        {
            SaveAsVisibility = Visibility.Collapsed;
        }

        private void SaveAsOkCommand_Execute()
        {
            // A blank name only gets a prompt and the panel stays open.
            if (string.IsNullOrEmpty(SaveAsTitle.Trim()))
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.TeachTaskPlayer_TaskNameIsEmpty, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            // The snapshot has its package, id, code and version cleared, status "1" and sort
            // number 0, so the request is sent as a new task under the chosen name.
            var taskInfo = GetCurrentTeachTaskInfo();
            taskInfo.PackageId = string.Empty;
            taskInfo.TaskId = string.Empty;
            taskInfo.TaskCode = string.Empty;
            taskInfo.VersionNum = string.Empty;
            taskInfo.TaskTitle = SaveAsTitle;
            taskInfo.Status = "1";
            taskInfo.SortNumber = 0;
            //验证
            string valiResult;
            //主任务和子任务的类型不一致时
            if ((taskInfo.TeachChildTaskInfos.Count == 1) && (taskInfo.TeachTaskType != taskInfo.TeachChildTaskInfos[0].TeachTaskType))
            {
                var taskTypeNotSameTips = LanguageFactory.LanguageKeys.TeachTaskPlayer_TaskTypeNotSameTips;
                var taskName = taskInfo.TeachChildTaskInfos[0].TeachTaskType.GetTeachTaskNameByTeachTaskType();
                var rst = MsgBoxService.ShowMsg(string.Format(taskTypeNotSameTips, taskName), MsgButton.YesNoCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                if (rst == MsgResult.Yes)
                {
                    taskInfo.TeachTaskType = taskInfo.TeachChildTaskInfos[0].TeachTaskType;
                }
                else if (rst == MsgResult.Cancel)
                {
                    return;
                }
                //选择否时继续检查
            }
            if (!Validate(taskInfo, out valiResult))
            {
                MsgBoxService.ShowMsg(valiResult, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            }
            else
            {
                var converter = new TaskModelConverterService();
                var addReq = converter.TeachTaskConverterToAddTaskReq(taskInfo);
                if (addReq == null)
                {
                    return;
                }
                var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddOrUpdateTaskReq, AddOrUpdateTaskResp>();
                AddOrUpdateTaskResp resp;
                string errorMsg;
                if (service.GetJsonData(addReq, out resp, out errorMsg, true))
                {
                    // After the server accepts the copy, the stored task is fetched again. If that
                    // fails, the copy is not adopted and the panel is hidden.
                    var courseTask = UpdateTeachTask(resp.courseTaskId);
                    if (courseTask == null)
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.TeachTaskPlayer_SaveAsFail4 + "获取任务详情失败", LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                        SaveAsVisibility = Visibility.Collapsed;
                        return;
                    }
                    
                    //成功隐藏另存为
                    SaveAsVisibility = Visibility.Collapsed;
                    // The editor now edits the copy: it takes over the new title and server
                    // identity and is no longer new.
                    _isNewTask = false;                 
                    TaskTitle = SaveAsTitle;
                    _currentTaskInfo.PackageId = courseTask.courseHourId;
                    _currentTaskInfo.TaskId = courseTask.courseTaskId;
                    _currentTaskInfo.TaskCode = courseTask.taskCode;
                    _currentTaskInfo.VersionNum = courseTask.versionNum;
                    _currentTaskInfo.CreateTime = courseTask.createTime;
                    _currentTaskInfo.SortNumber = courseTask.sequenceNo;
                    _currentTaskInfo.Status = courseTask.status;
                    // Clears the modified state of the task and all children, so the copy starts
                    // unmodified.
                    IsModified = false;
                    //对于这种以一个新任务的形式被保存的，加载模块需要重新定位到当前保存的任务，以便操作
                    courseTask.IsNewTask = true;
                    //发送任务保存成功的消息
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(TeachTaskMsg.MSG_TASKSAVED, (object)courseTask);
                    MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_SuccessSaveAs);
                }
                else
                {
                    MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.TeachTaskPlayer_SaveAsFail4 + errorMsg, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    SaveAsVisibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Closes through the task model without saving or asking about changes.
        /// </summary>
        private void CancelCommand_Execute()
        {
            if (_currentTaskInfo != null)
            {
                _currentTaskInfo.Close();
            }
        }

        private void SettingCommand_Execute()
        {
            // Fills the custom time text before the settings panel opens.
            SetSettingInfo();//恢复到设置的状态
            IsSetting = true;
        }

        private void CancelSettingCommand_Execute()
        {
            // Rebuilds the summaries and closes the settings panel. Values edited in the panel are
            // kept.
            SetBeenSetInfo();
            IsSetting = false;
        }

        private void SetActiveTimeOkCommand_Execute()
        {
            // Formats the chosen range for the settings panel.
            var activeStartTimeStr = ActiveStartTime.ToString("yyyy-MM-dd HH:mm");
            var activeEndTimeStr = ActiveEndTime.ToString("yyyy-MM-dd HH:mm");
            ActiveTimeSetting = string.Format(LanguageFactory.LanguageKeys.TeachTaskPlayer_ToFormat, activeStartTimeStr, activeEndTimeStr);   
            // _isSetActiveTimeOk must be true before the popup closes; otherwise the
            // IsSetActiveTimeShow setter would roll the times back. The children then receive the
            // accepted window.
            _isSetActiveTimeOk = true;
            IsSetActiveTimeShow = false;
            ActiveTimeChanged();
        }

        private void SetActiveTimeCommand_Execute()
        {
            // Reopens the popup for the current custom time and snapshots it for cancel. Nothing
            // happens if the popup is already open.
            if (!IsSetActiveTimeShow)
            {
                _oldActiveTimeStaus = IsActiveTimeCustom;
                _oldStartTime = ActiveStartTime;
                _oldEndTime = ActiveEndTime;
                IsSetActiveTimeShow = true;
                _isSetActiveTimeOk = false;
            }  
        }

        private void CancelGroupCommand_Execute(object tag)
        {
            // A null tag leaves the tip visible. Tag "1" switches to cooperation if any group
            // class exists and falls back to personal otherwise. Any other tag returns to
            // personal. The tip is then hidden.
            if (tag == null)
            {
                return;
            }
            if ((tag as string) == "1") //取消
            {
                if (TeachClasses.Any(t => t.IsGroup))
                {
                    TeachTaskCategory = TeachTaskCategory.Cooperation;
                }
                else
                {
                    IsPersonal = true;
                }           
            }
            else
            {
                IsPersonal = true;
            }
            ClassGroupTipVisibility =Visibility.Collapsed;
        }

        private void GoGroupCommand_Execute()
        {
            // Only hides the tip; IsPersonal and the category stay as they are.
            ClassGroupTipVisibility = Visibility.Collapsed;
        }

        #endregion

        public void SetTeachTaskInfo(TeachTaskInfo teachTaskInfo)
        {
            // Must be called before Loaded. A null or empty TaskId makes the task count as new.
            _currentTaskInfo = teachTaskInfo;
            _isNewTask = string.IsNullOrEmpty(_currentTaskInfo.TaskId);
        }

        /// <summary>
        /// 子任务排序变化的时候的处理
        /// </summary>
        /// <param name="editType">编辑的类型</param>
        /// <param name="sortNumber">当前编辑的任务的序号</param>
        public void TaskSortChanged(TeachTaskEditType editType,int sortNumber)
        {
            // sortNumber is 1-based. Up and Down find the child by its stored SortNumber and move
            // it one place; the first child cannot move up and the last cannot move down. Delete
            // removes by list position.
            var listIndex = sortNumber - 1;
            switch (editType)
            {
                case TeachTaskEditType.Up:
                    if (listIndex <= 0) return;
                    var needUp = ChildTaskViewModels.FirstOrDefault(v => v.CurrentTeachChildTaskInfo.SortNumber == sortNumber);
                    if (needUp != null)
                    {
                        ChildTaskViewModels.Remove(needUp);
                        ChildTaskViewModels.Insert(listIndex-1,needUp);
                    }
                    break;
                case TeachTaskEditType.Delete:
                    ChildTaskViewModels.RemoveAt( listIndex);
                    //删除子任务的时候，更新资源面板
                    RefreshResourceCenter();
                    break;
                case TeachTaskEditType.Down:
                    if (listIndex >= ChildTaskViewModels.Count - 1) return;
                    var needDown = ChildTaskViewModels.FirstOrDefault(v => v.CurrentTeachChildTaskInfo.SortNumber == sortNumber);
                    if (needDown != null)
                    {
                        ChildTaskViewModels.Remove(needDown);
                        ChildTaskViewModels.Insert(listIndex+1,needDown);
                    }
                    RefreshResourceCenter();
                    break;
            }
            // Positions are renumbered from 1. A title still equal to the prefix plus its old
            // number follows the new number. For example, after deleting child 1, the former
            // default-titled child 2 becomes the prefix followed by 1; custom titles are kept.
            for (var index = 0; index < ChildTaskViewModels.Count; index++)
            {
                //如果是默认子任务标题，则重新刷新子任务的序号（-1不是默认的，则不用设置为默认值）
                if (ChildTaskViewModels[index].CurrentTeachChildTaskInfo.Title == DefaultChildTitle + ChildTaskViewModels[index].CurrentTeachChildTaskInfo.SortNumber)
                {
                    ChildTaskViewModels[index].CurrentTeachChildTaskInfo.Title = DefaultChildTitle + (index + 1);
                }
                ChildTaskViewModels[index].CurrentTeachChildTaskInfo.SortNumber = index + 1;
            }
            SetTitleVisibility();
            SetBeenSetInfo();
        }

        public void Loaded()
        {
            #region 任务类型的初始化
            // Types are built first because InitTaskBaseInfo selects from them. Classes are loaded
            // after the base info and before InitSuitClass, which selects among them.
            InitTaskType();
            #endregion

            #region 基础信息数据的初始化

            InitTaskBaseInfo();

            #endregion

            #region 任务班级的初始化

            //班级列表的初始化，放在这儿的原因是，TeachClasses是一个集合类型，在设置任务基本信息的时候，这个数据可能没有初始化。
            InitClass();

            #endregion

            #region 初始化适用班级/小组信息

            InitSuitClass();

            #endregion

            #region 资源中心的刷新信息

            // The resource center is set to the types of the freshly created children.
            RefreshResourceCenter();

            #endregion

            #region 更新基础信息

            //更新适用班级
            RefreshSuitClass(true, out _isClassChanged);
            //修改子任务的可用对象
            SetAppliableObject(true,false, false);
            #endregion

            //第一感觉这个参数的存储任务过程没有必要，但是好像勾选的情况是和设置列表信息会有差异，第一次加载后点击设置信息
            //这是一把这个信息放这儿，感觉会好起来
            if (_isNewTask)
            {
                // A new task stores its preselected classes in the task model.
                _currentTaskInfo.SuitClasses = SuitClasses;//适用班级     
            }
            //设置子任务序号是否显示
            SetTitleVisibility();

            SetBeenSetInfo();//设置设置的一些描述信息

            // Later child type changes refresh the resource center through this message.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register(TeachTaskMsg.MSG_TASKTYPECHANGED, RefreshResourceCenter, this);
        }

        /// <summary>
        /// Runs once per load: it marks the editor as loaded and sets IsModified. For a new task,
        /// or when no class change was recorded, this clears all modification flags.
        /// </summary>
        public void SetActive()
        {
            if (!IsLoaded)
            {
                var classFlag = (!_isNewTask) && _isClassChanged;
                IsLoaded = true;
                IsModified = classFlag;
            }
        }
          
        /// <summary>
        /// 班级选择发生变化
        /// </summary>
        public void ClassSelectedChanged()
        {
            // The children's applicable objects are recomputed only when RefreshSuitClass reports
            // a real change in the selected set.
            bool resFlag;
            //更新适用班级
            RefreshSuitClass(false, out resFlag);
            if (resFlag)//只有当刷新适用班级刷新的时候才刷新子任务的可用对象
            {
                SetAppliableObject(false,false, true);
            } 
        }

        /// <summary>
        /// 保存任务
        /// </summary>
        public bool Save()
        {
            // Returns true only when validation passes, the server accepts the request, and the
            // stored task can be fetched again. Every failure shows a message and returns false.
            var taskInfo = GetCurrentTeachTaskInfo();

            //主任务和子任务的类型不一致时
            if ((taskInfo.TeachChildTaskInfos.Count == 1) && (taskInfo.TeachTaskType != taskInfo.TeachChildTaskInfos[0].TeachTaskType))
            {
                var taskTypeSameTips = LanguageFactory.LanguageKeys.TeachTaskPlayer_TaskTypeNotSameTips;
                var taskName = taskInfo.TeachChildTaskInfos[0].TeachTaskType.GetTeachTaskNameByTeachTaskType();
                var rst = MsgBoxService.ShowMsg(string.Format(taskTypeSameTips, taskName), MsgButton.YesNoCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                if (rst == MsgResult.Yes)
                {
                    taskInfo.TeachTaskType = taskInfo.TeachChildTaskInfos[0].TeachTaskType;
                }
                else if (rst == MsgResult.Cancel)
                {
                    return false;
                }
                //选择否时继续检查
            }

            string valiResult;            
            if (!Validate(taskInfo, out valiResult))
            {
                MsgBoxService.ShowMsg(valiResult, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return false;
            }
            else
            {
                var converter = new TaskModelConverterService();
                var addReq = converter.TeachTaskConverterToAddTaskReq(taskInfo);
                if (addReq == null)
                {
                    return false;
                }
                var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddOrUpdateTaskReq, AddOrUpdateTaskResp>();
                AddOrUpdateTaskResp resp;
                string errorMsg;
                // On success, the returned courseTaskId is used to fetch the stored task, which
                // refreshes the identity held in _currentTaskInfo.
                if (service.GetJsonData(addReq, out resp, out errorMsg, true))//非异步，会卡住口界面
                {
                    var courseTask = UpdateTeachTask(resp.courseTaskId);
                    if (courseTask==null)
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.TeachTaskPlayer_SaveFail+"获取任务详情失败", LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                        return false;
                    }
                    //发送任务保存成功的消息
                    if (taskInfo.Status == "2"||taskInfo.Status=="3"|| taskInfo.Status == "4")//增加编辑状态
                    {
                        courseTask.IsNewTask = false;
                    }
                    else
                    {
                        courseTask.IsNewTask = true;
                    }
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(TeachTaskMsg.MSG_TASKSAVED, (object)courseTask);
                    // After the broadcast, the modification flags are cleared and save-as becomes
                    // available.
                    IsModified = false;
                    CanSaveAs = true;
                    MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_SaveSuccess);
                    return true;
                }
                else
                {
                    MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.TeachTaskPlayer_SaveFail + errorMsg, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    return false;
                }
            }
        }        

        /// <summary>
        /// With several children, the type changes directly. With one child that has resources,
        /// papers or videos, the teacher must confirm with Yes. Any other answer unselects the
        /// clicked entry and keeps the current type. At least one child must exist.
        /// </summary>
        public void TeachTaskTypeSelected(TeachTaskTypeSelecteModel typemodel)
        {
            if (ChildTaskViewModels.Count > 1)
            {
                TeachTaskType = typemodel.TeachTaskType;
                foreach (var taskTypeSelecteModel in TaskTypeSelecteModels.Where(taskTypeSelecteModel => taskTypeSelecteModel.TeachTaskType != typemodel.TeachTaskType))
                {
                    taskTypeSelecteModel.IsSelected = false;
                }
            }
            else if (ChildTaskViewModels[0].CurrentTeachChildTaskInfo.Resources.Count > 0 || ChildTaskViewModels[0].CurrentTeachChildTaskInfo.Papers.Count > 0 || ChildTaskViewModels[0].CurrentTeachChildTaskInfo.Videos.Count > 0)
            {                
                if (MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.TeachTaskPlayer_ConfirmSwitchType, MsgButton.YesNoCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt) == MsgResult.Yes)//存在子任务数据的提示
                {
                    TeachTaskType = typemodel.TeachTaskType;
                    foreach (var taskTypeSelecteModel in TaskTypeSelecteModels.Where(taskTypeSelecteModel => taskTypeSelecteModel.TeachTaskType != typemodel.TeachTaskType))
                    {
                        taskTypeSelecteModel.IsSelected = false;
                    }
                }
                else
                {
                    typemodel.IsSelected = false;
                    return;
                }
            }
            else
            {
                TeachTaskType = typemodel.TeachTaskType;
                foreach (var taskTypeSelecteModel in TaskTypeSelecteModels.Where(taskTypeSelecteModel => taskTypeSelecteModel.TeachTaskType != typemodel.TeachTaskType))
                {
                    taskTypeSelecteModel.IsSelected = false;
                }
            }
        }

        public bool CheckIsModify()
        {
            // Reads IsModified, which may poll the children on the dispatcher thread.
            return IsModified;
        }

        public override void Dispose()
        {
            base.Dispose();
            // After base disposal, removes the MSG_TASKTYPECHANGED registration made in Loaded.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(TeachTaskMsg.MSG_TASKTYPECHANGED, this);
        }
    }
}
