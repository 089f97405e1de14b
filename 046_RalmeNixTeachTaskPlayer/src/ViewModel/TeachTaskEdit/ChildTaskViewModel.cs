/*
 * Edits one child task of a teaching task. It holds a TeachChildTaskInfo and changes its
 * resources, papers, videos, vote options, task type and per-class applicable-object settings in
 * response to commands bound from the view. The owner constructs it and then calls
 * ResetApplicableObject with isInit true, which stores the suit classes and category and builds or
 * loads the applicable objects; later calls to that method handle category or class changes.
 * AddResources sends each incoming resource through GetInsertType, which checks support, capacity,
 * duplicates and task-type rules before a list is chosen. SelectedTypeChanged swaps in a fresh
 * task info for the chosen type, and most edits mark the info with SetEditFlag, which IsModified
 * reads back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceFlow;
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.TeachTask;
using AddinService.Interface.BusinessCommon;
using static AddinService.Interface.CoreService;
using AddinService.Message;
using AddinService.Model.ResourcePlayer;
using AddinService.Model.TeachTask;
using RalmeNix.LaunchMVVM.Collection;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.Task.CommonModel;
using RalmeNix.JsonModel.Task.GetSubTaskGroupInfo;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TeachTaskPlayer.Enum;
using RalmeNix.TeachTaskPlayer.Service;
using RalmeNix.TeachTaskPlayer.Utils;
using RalmeNix.TeachTaskPlayer.View.TeachTaskEdit;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;


namespace RalmeNix.TeachTaskPlayer.ViewModel.TeachTaskEdit
{
    /// <summary>
    /// 子任务ViewModel
    /// </summary>
    public class ChildTaskViewModel : ViewModelBase
    {
        /// <summary>
        /// Set once in the constructor. InitApplicableObject uses it to choose between building
        /// whole-class objects from the suit classes (true) and loading the task's existing objects
        /// from the server (false).
        /// </summary>
        private readonly bool _isNew;

        /// <summary>
        /// Classes the task is set for, supplied through ResetApplicableObject and null until then.
        /// SetApplicableObjectCommand_Execute will not open its dialog while it is null or empty.
        /// GetClassSelecteAllObject looks classes up here and returns null for a class id that is
        /// missing from it.
        /// </summary>
        private List<TeachTaskSuitClass> _suitClasses;
        /// <summary>
        /// Category stored by ResetApplicableObject. It is handed to the applicable-object dialog,
        /// and when it is LearnRsource the class summary counts people for whole-class objects
        /// instead of groups.
        /// </summary>
        private TeachTaskCategory _teachTaskCategory;
        /// <summary>
        /// Editing stage given to the constructor. GetDefaultResubmit returns false when it is
        /// PlanEditing.
        /// </summary>
        private readonly TeachTaskPart _teachTaskPart;

        /// <summary>
        /// Activity time stored by SetActiveTime and handed to the applicable-object dialog. It
        /// stays null until that method is called.
        /// </summary>
        private TaskActivityTimeInfo _taskActivetyTimeInfo;

        private Visibility _titleVisibility;
        /// <summary>
        /// 副标题显示
        /// </summary>
         [IgnoreModifyCheck]
        public Visibility TitleVisibility
        {
            get { return _titleVisibility; }
            set
            {
                _titleVisibility = value;
                // Writes through to the task info, so CurrentTeachChildTaskInfo must be set before
                // this setter runs. SelectedTypeChanged copies the stored value into the
                // replacement info.
                CurrentTeachChildTaskInfo.TitleVisibility = value;
                RaisePropertyChanged("TitleVisibility");
            }
        }

        private ObservableCollection<string> _teachTaskTypes;
        /// <summary>
        /// 任务类型
        /// </summary>
        [IgnoreModifyCheck]
        public ObservableCollection<string> TeachTaskTypes
        {
            // Created lazily so that InitTeachTaskTypes can add to it from the constructor before
            // any setter has run.
            get { return _teachTaskTypes ?? (_teachTaskTypes = new ObservableCollection<string>()); }
            set
            {
                _teachTaskTypes = value;
                RaisePropertyChanged("TeachTaskTypes");
            }
        } 

        /// <summary>
        /// Holds the localized display text of a task type, not the enum value. SelectedTypeChanged
        /// turns it back into a TeachTaskType with the converter for the current language, so the
        /// value must be one of the strings in TeachTaskTypes.
        /// </summary>
        private string _selectedType;
        /// <summary>
        /// 任务类型
        /// </summary>
        public  string SelectedType
        {
            get { return _selectedType; }
            set 
            {
                _selectedType = value;
                RaisePropertyChanged("SelectedType");
            }
        }

        private TeachChildTaskInfo _currentTeachChildTaskInfo;
        /// <summary>
        /// 当前任务信息
        /// </summary>
        [IgnoreModifyCheck]
        public TeachChildTaskInfo CurrentTeachChildTaskInfo
        {
            get { return _currentTeachChildTaskInfo; }
            set
            {
                // SelectedTypeChanged replaces this object as a whole, and bindings follow the new
                // instance through the change notification raised here.
                _currentTeachChildTaskInfo = value;
                RaisePropertyChanged("CurrentTeachChildTaskInfo");
                
            }
        }

        private bool _isModified;
        /// <summary>
        /// 是否被修改
        /// </summary>
        public bool IsModified
        {
            get
            {
                // Once true, the cached value is returned without rechecking until the setter
                // clears it. While false, each read rechecks this view model's EditFlag, the task
                // info's EditFlag and the EditFlag of every vote item.
                if (!_isModified)
                {
                    // The checks run inside the lambda given to DispatcherUtils.Invoke; the lambda
                    // writes _isModified, and that field is returned afterwards.
                    DispatcherUtils.Invoke(() =>
                    {
                        // An edit at view-model level settles the result at once, and the task
                        // info and vote items are not inspected.
                        if(EditFlag)
                        {
                            _isModified = true;
                            return;
                        }
                        // Example: the task info's EditFlag is false but the third vote option was
                        // edited, so the Any below turns the result to true.
                        _isModified = CurrentTeachChildTaskInfo.EditFlag;
                        if (CurrentTeachChildTaskInfo.VoteItems.Any(v => v.EditFlag))
                        {
                            _isModified = true;
                        }
                    });
                }
                return _isModified;
            }
            set
            {
                _isModified = value;
                // Only clearing is passed on. Setting false resets the view-model flag, the task
                // info flag and every vote item's flag, so the next read recomputes from a clean
                // state. Setting true only stores the value.
                if (!_isModified)
                {
                    EditFlag = false;
                    DispatcherUtils.Invoke(() =>
                        {
                            CurrentTeachChildTaskInfo.EditFlag = false;
                            foreach (var item in CurrentTeachChildTaskInfo.VoteItems)
                            {
                                item.EditFlag = false;
                            }
                        });
                  
                }
            
            }
        }
        private ICommand _deleteResourceCommand;
        /// <summary>
        /// 删除资源命令
        /// </summary>
        public ICommand DeleteResourceCommand
        {
            get
            {
                // Created on first access and reused afterwards. The command parameter is expected
                // to be the TaskFileInfo of the clicked resource; any other object is ignored by
                // the handler.
                return _deleteResourceCommand ?? (_deleteResourceCommand = new RelayCommand<object>(DeleteResourceCommand_Execute));
            }
        }
        private ICommand _voteItemUpCommand;
        /// <summary>
        /// 选项上移命令
        /// </summary>
         public ICommand VoteItemUpCommand
        {
            get
            {
                // The up, down and delete option commands all pass the clicked VoteItem. The
                // handlers use only its ItemNumber.
                return _voteItemUpCommand ?? (_voteItemUpCommand = new RelayCommand<object>(VoteItemUpCommand_Execute));
            }
        }

         private ICommand _voteItemDownCommand;
        /// <summary>
        /// 选项下移命令
        /// </summary>
         public ICommand VoteItemDownCommand
         {
            get { return _voteItemDownCommand ?? (_voteItemDownCommand = new RelayCommand<object>(VoteItemDownCommand_Execute)); }
         }
         private ICommand _voteItemDeleteCommand;
        /// <summary>
        /// 选项删除命令
        /// </summary>
         public ICommand VoteItemDeleteCommand
         {
             get
             {
                 return _voteItemDeleteCommand ?? (_voteItemDeleteCommand = new RelayCommand<object>(VoteItemDeleteCommand_Execute));
             }
         }

        private ICommand _addVoteItemCommand;
        /// <summary>
        /// 添加选项命令
        /// </summary>
         public ICommand AddVoteItemCommand
        {
            get
            {
                // Takes no parameter. The new option is always appended at the end of the list.
                return _addVoteItemCommand ?? (_addVoteItemCommand = new RelayCommand(AddVoteItemCommand_Execute));
            }
        }

        private ICommand _openResourceCommand;
        /// <summary>
        /// 打开资源
        /// </summary>
        public ICommand OpenResourceCommand
         {
             get { return _openResourceCommand ?? (_openResourceCommand = new RelayCommand<object>(OpenResourceCommand_Execute)); }
         }
        private ICommand _setApplicableObjectCommand;
        /// <summary>
        /// 设置适用对象命令
        /// </summary>
        public ICommand SetApplicableObjectCommand
        {
            get
            {
                // Opens the applicable-object dialog. Its result does not come back from this
                // call; it arrives later through the messenger registration made in the handler.
                return _setApplicableObjectCommand ?? (_setApplicableObjectCommand = new RelayCommand(SetApplicableObjectCommand_Execute));
            }
        }
        private ICommand  _votePointChangedCommand;
        /// <summary>
        /// 投票分数修改
        /// </summary>
        public ICommand VotePointChangedCommand
         {
            // Runs after the user edits an option's point text and resets text that is not a valid
            // point to "0".
            get { return _votePointChangedCommand ?? (_votePointChangedCommand = new RelayCommand<object>(VotePointChangedCommand_Execute)); }
         }

         private ICommand _voteMaxChoseCountChangedCommand;
        /// <summary>
        /// 投票多选最大选中数
        /// </summary>
         public ICommand VoteMaxChoseCountChangedCommand
         {
             // Runs after the maximum choice count changes. The parameter is the
             // TeachChildTaskInfo whose MaxChoiceCount is checked.
             get { return _voteMaxChoseCountChangedCommand ?? (_voteMaxChoseCountChangedCommand = new RelayCommand<object>(VoteMaxChoseCountChangedCommand_Execute)); }
         }
       
        private ICommand _closeEnglishCompositionTipsCommand;
        /// <summary>
        /// 关闭英文写作提示
        /// </summary>
        public ICommand CloseEnglishCompositionTipsCommand
        {
            get
            {
                return _closeEnglishCompositionTipsCommand ?? (_closeEnglishCompositionTipsCommand = new RelayCommand(CloseEnglishCompositionTipsCommand_Execute));
            }
        }

        private ICommand _createEnglishCompositionCommand;
        /// <summary>
        /// 创建英文写作
        /// </summary>
        public ICommand CreateEnglishCommpositionCommand
        {
            get
            {
                return _createEnglishCompositionCommand ?? (_createEnglishCompositionCommand = new RelayCommand(CreateEnglishCommpositionCommand_Execute));
            }
        }
        public ChildTaskViewModel(TeachChildTaskInfo teachChildTaskInfo, TeachTaskPart teachTaskPart, bool isNew = true)
        {
           
            // Task types are loaded before the task info is stored. The selected type is the
            // localized text of the given info's type, chosen with the same language test that
            // InitTeachTaskTypes uses, so it matches one of the list entries.
            InitTeachTaskTypes(teachChildTaskInfo.TeachTaskType);
            _isNew = isNew;
            SelectedType = BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.zh_CN
                ? EnumUtils.EnumToString(teachChildTaskInfo.TeachTaskType)
                : EnumUtils.EnumToEnglishString(teachChildTaskInfo.TeachTaskType);
            CurrentTeachChildTaskInfo = teachChildTaskInfo;
            _teachTaskPart = teachTaskPart;                      
        }

        /// <summary>
        /// Removes the clicked file from every one of Resources, Papers and Videos that holds it,
        /// matching on ContentNo and SubContentType. For QA tasks that have resource groups, it
        /// first asks for confirmation and then also removes the file, matched by ContentId, from
        /// each group.
        /// </summary>
        private void DeleteResourceCommand_Execute(object obj)
        {
            var taskFile = obj as TaskFileInfo;
            if (taskFile == null)
            {
                return;
            }
            //修改资源组里的资源
            if (CurrentTeachChildTaskInfo.TeachTaskType == TeachTaskType.QAService_QA)
            {
                // Only QA tasks with at least one applicable object split into resource groups ask
                // first. Every other task deletes without a prompt.
                if (CurrentTeachChildTaskInfo.TeachTaskApplicableObjectInfos.Any(ao => ao.IsResourceGroup))
                {
                    var msgResult =    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TeachTaskPlayer_ConfirmDeleteResTask"), MsgButton.OkCancel, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"),ShowModes.OnlyOne);
                    // When the dialog returns Cancel, the whole delete is abandoned. Any other
                    // answer than OK still removes the resource from the task lists below, but
                    // the groups are left untouched.
                    if (msgResult == MsgResult.Cancel)
                    {
                        return;
                    }
                    if (msgResult == MsgResult.OK)
                    {
                        foreach (var applicableObjectInfo in CurrentTeachChildTaskInfo.TeachTaskApplicableObjectInfos)
                        {
                            if (applicableObjectInfo.IsResourceGroup)
                            {
                                foreach (var groupInfo in applicableObjectInfo.GroupInfos)
                                {
                                    // Group entries are matched by ContentId, while the task lists
                                    // below are matched by ContentNo and SubContentType.
                                    var resourceInfoTemp = groupInfo.ResourceInfos.FirstOrDefault(r => r.ContentId == taskFile.ContentId);
                                    if (resourceInfoTemp != null)
                                    {
                                        groupInfo.ResourceInfos.Remove(resourceInfoTemp);
                                    }
                                }
                            }
                        }
                    }
                }
               
            }

            // Each of the three lists is searched on its own, so a match in any of them is
            // removed. If none matches, the lists stay as they were, but the edit flag is still
            // set at the end.
            var resourceTemp = CurrentTeachChildTaskInfo.Resources.FirstOrDefault(tf => tf.ContentNo == taskFile.ContentNo && tf.SubContentType == taskFile.SubContentType);
            if (resourceTemp!= null)
            {
                    CurrentTeachChildTaskInfo.Resources.Remove(resourceTemp);
                    CurrentTeachChildTaskInfo.NotifyPropertyName("Resources");
                    //存储资源标识
                    if (CurrentTeachChildTaskInfo.TeachTaskType == TeachTaskType.TEACHCEN_WRITE || CurrentTeachChildTaskInfo.TeachTaskType == TeachTaskType.ToolType_Mindmap || CurrentTeachChildTaskInfo.TeachTaskType == TeachTaskType.ToolType_GeoNote)
                    {
                        // For writing, mind-map and GeoNote tasks the task info also keeps the
                        // ContentId of its resource, which AddResources sets, so removing that
                        // resource clears the id.
                        CurrentTeachChildTaskInfo.ContentId = string.Empty;
                    }
            }
            var paper = CurrentTeachChildTaskInfo.Papers.FirstOrDefault(tf => tf.ContentNo == taskFile.ContentNo && tf.SubContentType == taskFile.SubContentType);
            if (paper != null)
            {
                CurrentTeachChildTaskInfo.Papers.Remove(paper);
                CurrentTeachChildTaskInfo.NotifyPropertyName("Papers");
            }
            var video = CurrentTeachChildTaskInfo.Videos.FirstOrDefault(tf => tf.ContentNo == taskFile.ContentNo && tf.SubContentType == taskFile.SubContentType);
            if (video != null)
            {
                CurrentTeachChildTaskInfo.Videos.Remove(video);
                CurrentTeachChildTaskInfo.NotifyPropertyName("Videos");
            }
            // The task is marked edited whether or not anything was removed.
            CurrentTeachChildTaskInfo.SetEditFlag(true);
        }
        /// <summary>
        /// The three option handlers pass a change code to VoteItemNumberChanged: 1 moves the
        /// option up, 2 moves it down and 3 deletes it.
        /// </summary>
        private void VoteItemUpCommand_Execute(object obj)
        {
            var voteItem = obj as VoteItem;
            if (voteItem == null)
            {
                return;
            }
            VoteItemNumberChanged(1, voteItem.ItemNumber);
        }
        private void VoteItemDownCommand_Execute(object obj)
        {
            var voteItem = obj as VoteItem;
            if (voteItem == null)
            {
                return;
            }
            VoteItemNumberChanged(2, voteItem.ItemNumber);
        }
        private void VoteItemDeleteCommand_Execute(object obj)
        {
            var voteItem = obj as VoteItem;
            if (voteItem == null)
            {
                return;
            }
            VoteItemNumberChanged(3, voteItem.ItemNumber);
        }
        private void AddVoteItemCommand_Execute()
        {
            // The option list is capped at 60. With 60 options already present, a localized prompt
            // is shown and nothing is added or flagged.
            if (CurrentTeachChildTaskInfo.VoteItems.Count >= 60)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TeachTaskPlayer_VoteOptionMax60"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.OnlyOne);
                return;
            }
            var item = new VoteItem();
            item.IsChoiceType = CurrentTeachChildTaskInfo.IsChoiceType;
            // Option numbers are 1-based and contiguous, because VoteItemNumberChanged renumbers
            // after every move or delete, so Count + 1 is the next free number. Example: with 4
            // options the new one gets number 5 and point text "5".
            item.ItemNumber = CurrentTeachChildTaskInfo.VoteItems.Count + 1;
            item.ItemPoint = item.ItemNumber.ToString();
            CurrentTeachChildTaskInfo.VoteItems.Add(item);
            CurrentTeachChildTaskInfo.SetEditFlag(true);
        }
        private void OpenResourceCommand_Execute(object obj)
        {
            var TaskFileInfo = obj as TaskFileInfo;
            if (TaskFileInfo == null)
            {
                return;
            }
            // SubContentType is formatted with the invariant culture before its HotType is looked
            // up, so the lookup text does not depend on the user's number format.
            var resType = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(TaskFileInfo.SubContentType.ToString(CultureInfo.InvariantCulture));     
            var taskModelConverterService = new TaskModelConverterService();
            var resource = taskModelConverterService.TaskFileConverterToResource(TaskFileInfo);
            // The dialog has no owner window when OwnWindowService is not available.
            Window window = null;
            if (OwnWindowService != null)
            {
                window = OwnWindowService.GetOwnWindow();
            }
            //游戏试卷单独播放
            if (resType == HotType.Game)
            {
                // Game resources open full screen in the resource-library play flow and pass an
                // extra true to ShowAsDialog. All other kinds use the default loader for the free
                // environment.
                PlayerFactory.GetResourceLoader(resource, ResourceEnvironment.Free,
                                                    ResourceShowType.FullScreen,null,ResourceFlowEnum.ResourceLibraryPlay).
                               ShowAsDialog(window, ResourceJoint.Select, ResourceLevel.Common, true);
            }
            else
            {
                PlayerFactory.GetResourceLoader(resource, ResourceEnvironment.Free).ShowAsDialog(
              window, ResourceJoint.Select, ResourceLevel.Common);
            }       
        }

        private void SetApplicableObjectCommand_Execute()
        {
            // The dialog needs at least one suit class, so it stays blocked until
            // ResetApplicableObject has supplied a non-empty list.
            if (_suitClasses == null || !_suitClasses.Any())
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TeachTaskPlayer_SelectLeastOneClass"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.OnlyOne);
                return;
            }
            var setApplicableObjectView = new SetApplicableObjectView(CurrentTeachChildTaskInfo, _teachTaskCategory, _taskActivetyTimeInfo);
            Window window = null;
            if (OwnWindowService != null)
            {
                window = OwnWindowService.GetOwnWindow();
            }
            // Fixed popup size in WPF device-independent units.
            setApplicableObjectView.Width = 910d;
            setApplicableObjectView.Height = 595d;
            // The handler is registered before the popup is shown. ApplicableObjectBeenSet removes
            // the registration only after a reply passes its checks, so a reply with the wrong
            // shape leaves it in place.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<object>(TeachTaskMsg.MSG_APPLICABLEOBJECTSET,ApplicableObjectBeenSet,this);
            AiPopupWin.Show(window, setApplicableObjectView, LanguageFactory.GetStringByKey("TeachTaskPlayer_SetSuitableObject"), ModelStatus.Change, true);

         
        }

        /// <summary>
        /// Accepts only whole numbers from 0 to 100 and replaces empty, non-numeric or out-of-range
        /// text with "0". Examples: "35" is kept, while "150", "-1" and "abc" all become "0".
        /// </summary>
        private void VotePointChangedCommand_Execute(object obj)
        {
            var voteItem = obj as VoteItem;
            if (voteItem == null)
            {
                return;
            }
            var point = voteItem.ItemPoint;
            if (!string.IsNullOrEmpty(point))
            {
                if (string.IsNullOrEmpty(point))
                {
                    voteItem.ItemPoint = "0";
                    return;
                }
                if (!point.isNumberic())
                {
                    voteItem.ItemPoint = "0";
                    return;
                }
                // Parsed only after isNumberic has accepted the text; the range test follows.
                var pointValue = int.Parse(point);
                const int minIndex = 0, maxIndex = 100;
                if (pointValue < minIndex || pointValue > maxIndex)
                {
                    voteItem.ItemPoint = "0";
                    return;
                }
            }
            else
            {
                voteItem.ItemPoint = "0";
            }
        }

        /// <summary>
        /// Accepts a maximum choice count from 1 up to the current number of vote options; anything
        /// else, including empty text, becomes "0". Example: with 5 options, "3" is kept, while "6"
        /// and "0" both end as "0".
        /// </summary>
        private void VoteMaxChoseCountChangedCommand_Execute(object obj)
        {
            var childTaskInfo = obj as TeachChildTaskInfo;
            if (childTaskInfo == null)
            {
                return;
            }
            var maxChoseCount = childTaskInfo.MaxChoiceCount;
            if (!string.IsNullOrEmpty(maxChoseCount))
            {
                if (string.IsNullOrEmpty(maxChoseCount))
                {
                    childTaskInfo.MaxChoiceCount = "0";
                    return;
                }
                if (!maxChoseCount.isNumberic())
                {
                    childTaskInfo.MaxChoiceCount = "0";
                    return;
                }
                var numInt = int.Parse(maxChoseCount);
                // The upper bound is read from VoteItems at the moment of the check. Deleting
                // options afterwards does not re-run this validation.
                const int minIndex = 1;
                if (numInt < minIndex || numInt > childTaskInfo.VoteItems.Count)
                {
                    childTaskInfo.MaxChoiceCount = "0";
                    return;
                }
            }
            else
            {
                childTaskInfo.MaxChoiceCount = "0";
            }
        }

        private void CloseEnglishCompositionTipsCommand_Execute()
        {
            // Hides the English-writing tip. SelectedTypeChanged shows it again when the type
            // becomes writing in an English subject.
            CurrentTeachChildTaskInfo.IsEnglishCompositionTipsShow = false;
        }

        private void CreateEnglishCommpositionCommand_Execute()
        {
            // Opens the essay player in the free environment under this action name. Nothing from
            // the dialog is read back into the task here.
            var actionType = "GoCreateEnglishCommposition";
            var playerObject = new ResourceMetaType { TypeHot = HotType.Essay, UageEnvironment = ResourceEnvironment.Free };
            Window window = null;
            if (OwnWindowService != null)
            {
                window = OwnWindowService.GetOwnWindow();
            }
            PlayerFactory.GetResourceLoader(playerObject, actionType).ShowAsDialog(window, ResourceJoint.Select, ResourceLevel.Common);
        }
        /// <summary>
        /// 初始化任务类型
        /// </summary>
        /// <param name="teachTaskType">任务类型</param>
        private void InitTeachTaskTypes(TeachTaskType teachTaskType)
        {
            // The type list comes from SystemConfigUtils for the given type. Each entry is shown
            // in Chinese or English according to the current language, the same choice the
            // constructor makes for SelectedType.
            var types = SystemConfigUtils.GetSystemTaskTypes(teachTaskType);
			foreach (var type in types)
			{
                var msg = BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.zh_CN
                       ? EnumUtils.EnumToString(type)
                       : EnumUtils.EnumToEnglishString(type);
                TeachTaskTypes.Add(msg);
            }
        }
        /// <summary>
        /// 投票选项编号修改
        /// </summary>
        /// <param name="changedType">修改类型</param>
         /// <param name="itemNumber">修改的项</param>
        private void VoteItemNumberChanged(int changedType,int itemNumber)
        {
            // Index is ItemNumber minus 1, so this method relies on each option's number matching
            // its list position, which the renumbering at the end keeps true.
            var index = itemNumber - 1;
            switch (changedType)
            {
                case 1:
                    // Number 1 (index 0) cannot move up. Example: moving option 3 up removes it
                    // and inserts it at index 1; after renumbering it is number 2 and the former
                    // number 2 becomes 3.
                    if (index <= 0)//第一个不能上移
                    {
                        return;
                    }
                    var itemUp = CurrentTeachChildTaskInfo.VoteItems.FirstOrDefault(v => v.ItemNumber == itemNumber);
                    if (itemUp != null)
                    {
                        CurrentTeachChildTaskInfo.VoteItems.Remove(itemUp);
                        CurrentTeachChildTaskInfo.VoteItems.Insert(index - 1, itemUp);
                    }
                    break;
                case 2:
                    // The last option cannot move down; with 4 options, index 3 returns at once.
                    // Moving option 2 down removes it and inserts it at index 2, after the option
                    // that was third.
                    if (index >= CurrentTeachChildTaskInfo.VoteItems.Count - 1)//最后一个不能下移
                    {
                        return;
                    }
                    var itemDown = CurrentTeachChildTaskInfo.VoteItems.FirstOrDefault(v => v.ItemNumber == itemNumber);
                    if (itemDown != null)
                    {
                        CurrentTeachChildTaskInfo.VoteItems.Remove(itemDown);
                        CurrentTeachChildTaskInfo.VoteItems.Insert(index + 1, itemDown);
                    }
                    break;
                case 3:
                    // Deleting needs more than two options. With two left, a prompt is shown and
                    // the method returns before renumbering or setting the edit flag.
                    if (CurrentTeachChildTaskInfo.VoteItems.Count <= 2)//最少2条    
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TeachTaskPlayer_VoteOptionMin2"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.OnlyOne);
                        return;
                    }
                    // Removes by position, using the index derived from the option's number, not
                    // by object reference.
                    CurrentTeachChildTaskInfo.VoteItems.RemoveAt(index);
                    break;
            }
            // Restores the 1-based contiguous numbering that the index arithmetic above and
            // AddVoteItemCommand_Execute depend on.
            for (var i = 0; i < CurrentTeachChildTaskInfo.VoteItems.Count; i++)
            {
                CurrentTeachChildTaskInfo.VoteItems[i].ItemNumber = i + 1;
            }
            CurrentTeachChildTaskInfo.SetEditFlag(true);
        }
        /// <summary>
        /// 更新子任务类型
        /// </summary>
       public void SelectedTypeChanged()
        {
            // Builds a fresh TeachChildTaskInfo for the type named by SelectedType instead of
            // changing the current one. Resources, papers, videos and vote options therefore do
            // not carry over, while identity, text, answer time and per-class settings are copied
            // or rebuilt below.
            if (CurrentTeachChildTaskInfo == null)
            {
                return;
            }
            var newChildTaskInfo = new TeachChildTaskInfo();
            // Parses SelectedType with the converter for the current language, the reverse of what
            // InitTeachTaskTypes did when it filled the list.
            var type = BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.zh_CN
                ? EnumUtils.StringToEnum<TeachTaskType>(SelectedType)
                : EnumUtils.EnglishStringToEnum<TeachTaskType>(SelectedType);


            // Task identity, title, description, order and title visibility carry over unchanged.
            newChildTaskInfo.TaskId = CurrentTeachChildTaskInfo.TaskId;
            newChildTaskInfo.CourseTaskId = CurrentTeachChildTaskInfo.CourseTaskId;
            newChildTaskInfo.TeachTaskType = type;
            newChildTaskInfo.SecondTeachTaskType = TaskTypeUtils.GetActivityTypeByTeachTaskType(type);

            newChildTaskInfo.Title = CurrentTeachChildTaskInfo.Title;
            newChildTaskInfo.Description = CurrentTeachChildTaskInfo.Description;
            newChildTaskInfo.SortNumber = CurrentTeachChildTaskInfo.SortNumber;
            newChildTaskInfo.TitleVisibility = CurrentTeachChildTaskInfo.TitleVisibility;
            //1.根据任务类型判断资源数量
            newChildTaskInfo.MaxPaperCount = TeachTaskResourceCountUtils.GetMaxPaperCountByTeachTaskType(type);
            // Paper, resource, video and mind-map limits are recomputed for the new type.
            // IsOverflow later compares list counts against these values.
            newChildTaskInfo.MaxResourceCount = TeachTaskResourceCountUtils.GetMaxResourceCountByTeachTaskType(type);
            newChildTaskInfo.MaxVideoCount = TeachTaskResourceCountUtils.GetMaxVideoCountByTeachTaskType(type);
            newChildTaskInfo.MaxMapCount = TeachTaskResourceCountUtils.GetMaxMindMapCountByTeachTaskType(type);
            
     
            newChildTaskInfo.IsSupportScoreVote = SystemConfigUtils.IsSupportScoreVote();
            // A vote task starts with exactly two choice options numbered 1 and 2, which is the
            // minimum the delete check keeps. Other types get an empty option list.
            if (type == TeachTaskType.TEACHCEN_VOTE)
            {
                newChildTaskInfo.IsChoiceType = true;
                newChildTaskInfo.VoteItems.Add(new VoteItem { IsChoiceType = true, ItemNumber = 1 });
                newChildTaskInfo.VoteItems.Add(new VoteItem { IsChoiceType = true, ItemNumber = 2 });
            }
            else
            {
                newChildTaskInfo.VoteItems.Clear();
            }
            
            // Answer time settings are copied in both branches, so they carry over whether or not
            // the new type supports an answer time.
            if (SystemConfigUtils.IsSupportAnswerTime(type))
            {
                newChildTaskInfo.IsAnswerTimeNoLimit = CurrentTeachChildTaskInfo.IsAnswerTimeNoLimit;
                newChildTaskInfo.AnswerTime = CurrentTeachChildTaskInfo.AnswerTime;
            }
            else
            {
                newChildTaskInfo.IsAnswerTimeNoLimit = CurrentTeachChildTaskInfo.IsAnswerTimeNoLimit;
                newChildTaskInfo.AnswerTime = CurrentTeachChildTaskInfo.AnswerTime;
            }
            //1.更新班级信息是否允许点评，是否允许重新提交
            foreach (var taskApplicableObjectInfo in CurrentTeachChildTaskInfo.TeachTaskApplicableObjectInfos)
            {
                // Resource-group objects are replaced by a whole-class object from
                // GetClassSelecteAllObject; when the class is no longer a suit class that call
                // gives null and the class is dropped. Other objects are copied with CopyObject.
                var newApplicableObjectInfo = taskApplicableObjectInfo.IsResourceGroup ? GetClassSelecteAllObject(taskApplicableObjectInfo.ClassId, taskApplicableObjectInfo.ClassName) : taskApplicableObjectInfo.CopyObject();
                if (newApplicableObjectInfo != null)
                {
                     // Each flag keeps the user's value only when both the old and the new type
                     // support that setting; otherwise it takes the default for the new type. This
                     // also overwrites the defaults GetClassSelecteAllObject derived from the old
                     // type, which is still current at this point.
                     newApplicableObjectInfo.IsAllowEval = SystemConfigUtils.GetIsAllowEval(type)
                        && SystemConfigUtils.GetIsAllowEval(CurrentTeachChildTaskInfo.TeachTaskType) ? taskApplicableObjectInfo.IsAllowEval : GetDefaultAllowEval(type);
                     newApplicableObjectInfo.CanResubmit = SystemConfigUtils.GetCanResubmit(type)
                        && SystemConfigUtils.GetCanResubmit(CurrentTeachChildTaskInfo.TeachTaskType) ? taskApplicableObjectInfo.CanResubmit : GetDefaultResubmit(type);
                    newApplicableObjectInfo.AutoSendBack = SystemConfigUtils.GetAllowSendBack(type) && SystemConfigUtils.GetAllowSendBack(CurrentTeachChildTaskInfo.TeachTaskType) ? taskApplicableObjectInfo.AutoSendBack : GetDefaultSendBack(type);
                    //错题收录
                    newApplicableObjectInfo.GleanWrongQuestion = SystemConfigUtils.IsSupportGleanWrongQuestion(type)
                       && SystemConfigUtils.IsSupportGleanWrongQuestion(CurrentTeachChildTaskInfo.TeachTaskType) ? taskApplicableObjectInfo.GleanWrongQuestion : GetDefaultGleanWrongQuestion();
                    newChildTaskInfo.TeachTaskApplicableObjectInfos.Add(newApplicableObjectInfo);
                }
            }
            //英语作文提示
            if (type == TeachTaskType.TEACHCEN_WRITE && SystemConfigUtils.IsEnglishSubject())
            {
                // The English composition tip is shown only for writing tasks in an English
                // subject.
                newChildTaskInfo.IsEnglishCompositionTipsShow = true;
            }
            else
            {
                newChildTaskInfo.IsEnglishCompositionTipsShow = false;
            }

            // The new info is installed before the summaries are built, because both summary
            // methods read CurrentTeachChildTaskInfo.
            CurrentTeachChildTaskInfo = newChildTaskInfo;
            CurrentTeachChildTaskInfo.ApplicableClass = GetApplialeClassBeenSettingInfo();
            CurrentTeachChildTaskInfo.ApplicableObject = GetAppliableObjectBeenSettingInfo();
            // Listeners of MSG_TASKTYPECHANGED are notified only after the replacement and its
            // summaries are complete.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(TeachTaskMsg.MSG_TASKTYPECHANGED);            
        }
       /// <summary>
        /// 获取插入模式
        /// </summary>
        /// <param name="teachTaskType">子任务类型</param>
        /// <param name="taskFileInfo">待插入附件</param>
        /// <returns>插入模式</returns>
        private InsertType GetInsertType(TeachTaskType teachTaskType,TaskFileInfo taskFileInfo)
        {
            // Checks run in a fixed order: unsupported kind, then capacity, then duplicate, then
            // task-type rules. A duplicate in a full list is therefore reported as Overflow, not
            // Repeat.
            var resType = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(taskFileInfo.SubContentType);
            if (!IsSupport(teachTaskType, resType))
            {
                return InsertType.TypeComply;
            }
            if (IsOverflow(teachTaskType, resType, taskFileInfo))
            {
                return InsertType.Overflow;
            }
            if (IsRepeat(taskFileInfo))
            {
                return InsertType.Repeat;
            }
            switch (teachTaskType)
            {
                case TeachTaskType.TEACHCEN_IM:
                    // An IM task refuses a second mind map once Resources already holds one, and a
                    // first one is reported as InsertMindMap.
                    if (resType == HotType.MindMap)//唯一性
                    {
                        if (CheckOnly(resType))
                        {
                            return InsertType.MindMoreThanOne;
                        }

                        return InsertType.InsertMindMap;
                    }
                    if (resType == HotType.TestPaper || resType == HotType.Game)//试卷
                    {
                        // Only an existing paper of the same HotType blocks a new one: a test
                        // paper blocks another test paper, and a game blocks another game.
                        // Otherwise both kinds insert into Papers.
                        if (CheckPaperOnly(resType))
                        {
                            return resType == HotType.TestPaper ? InsertType.PaperUniqueness : InsertType.OnlyGamePaper;
                        }
                        else
                        {
                            return resType == HotType.TestPaper ? InsertType.InsertPaper : InsertType.InsertPaper;
                        }
                    }
                         
                    return InsertType.InsertResource;
                case TeachTaskType.TEACHCEN_MICROCLASS:
                    // A micro-class task refuses a second mind map. A first one falls through to
                    // InsertResource rather than InsertMindMap.
                    if (resType == HotType.MindMap)//唯一性
                    {
                        if (CheckOnly(resType))
                        {
                            return InsertType.MindMoreThanOne;
                        }
                    }
                    else
                    {
                        if (resType == HotType.TestPaper || resType == HotType.Game)
                        {
                            // Any existing paper, of either kind, blocks a new test paper or game
                            // in a micro-class task.
                            if (CurrentTeachChildTaskInfo.Papers.Count != 0)
                            {
                              return InsertType.PaperUniqueness;  
                            }
                            return InsertType.InsertPaper;
                        }
                        // Video is recognised by file format and limited by MaxVideoCount. Other
                        // files fall through to Resources.
                        if (FileUtils.IsVideo(taskFileInfo.Format))
                        {
                            if (CurrentTeachChildTaskInfo.Videos.Count >= CurrentTeachChildTaskInfo.MaxVideoCount)
                            {
                                return InsertType.VedioMoreThanMax;
                            }
                            return InsertType.InsertVideo;
                        }
                    }
                    return InsertType.InsertResource;
                case TeachTaskType.QAService_QA:
                    // QA tasks allow a single mind map, and everything else they accept goes into
                    // Resources.
                    if (resType == HotType.MindMap && CheckOnly(resType))//唯一性
                    {
                            return InsertType.MindMoreThanOne;
                    }
                    return InsertType.InsertResource;
                case TeachTaskType.TEACHCEN_WRITE:
                    //专门针对英语作文进行处理
                    if (resType == HotType.TestPaper)
                    {
                        // For writing tasks an added test paper or game changes
                        // SecondTeachTaskType on the current info before it is inserted as a
                        // resource. This is the only branch of this method that changes state.
                        CurrentTeachChildTaskInfo.SecondTeachTaskType = "2";//试卷类型             
                    }
                    if (resType == HotType.Game)
                    {
                        CurrentTeachChildTaskInfo.SecondTeachTaskType = "19";//试卷类型   
                    }
                    return InsertType.InsertResource;
                default:
                    return InsertType.InsertResource;
               
            }
        }
         /// <summary>
        /// 是否只能插入一份
        /// </summary>
        /// <param name="hotType"></param>
        /// <returns></returns>
        private bool CheckOnly(HotType hotType)
        {
            // True when Resources already holds any file whose HotType, looked up through the
            // resource type service, equals the given one.
            var rs = BusinessFactory.GetInstance().GetResourceTypeService();
            return CurrentTeachChildTaskInfo.Resources.FirstOrDefault(t => rs.GetHotTypeBySubContentType(t.SubContentType) == hotType) != null;
        }
         /// <summary>
        /// 是否只能插入一份试卷
        /// </summary>
        /// <param name="hotType"></param>
        /// <returns></returns>
        private bool CheckPaperOnly(HotType hotType)
        {
            // The same test as CheckOnly, but over Papers, so a test paper and a game are told
            // apart.
            var rs = BusinessFactory.GetInstance().GetResourceTypeService();
            return CurrentTeachChildTaskInfo.Papers.FirstOrDefault(t => rs.GetHotTypeBySubContentType(t.SubContentType) == hotType) != null;
        }

        /// <summary>
        /// 子任务是否支持相应类型的资源
        /// </summary>
        /// <param name="teachTaskType">子任务类型</param>
        /// <param name="hotType">资源类型</param>
        /// <returns></returns>
        private bool IsSupport(TeachTaskType teachTaskType, HotType hotType)
        {
            //该类型任务不支持任何资源
            if (teachTaskType == TeachTaskType.TEACHCEN_TEST)
            {
                return false;
            }
            // Each HotType with a case below is accepted only by the task types its case names.
            // Any HotType without a case is refused for every task type.
            switch (hotType)
            {
                // Images are the one kind accepted by default; only mind-map, GeoNote and writing
                // tasks refuse them.
                case  HotType.Image:
                    if (teachTaskType == TeachTaskType.ToolType_Mindmap || teachTaskType == TeachTaskType.ToolType_GeoNote || teachTaskType == TeachTaskType.TEACHCEN_WRITE)
                        return false;
                    return true;
                case HotType.MindMap:
                    if (teachTaskType == TeachTaskType.TEACHCEN_IM || teachTaskType == TeachTaskType.TEACHCEN_MICROCLASS || teachTaskType == TeachTaskType.QAService_QA || teachTaskType == TeachTaskType.ToolType_Mindmap)
                        return true;
                    return false;
                case HotType.GeoNote:
                    if (teachTaskType == TeachTaskType.ToolType_GeoNote)
                        return true;
                    return false;
                case HotType.MarkingScheme:
                    if (teachTaskType == TeachTaskType.TEACHCEN_IM || teachTaskType == TeachTaskType.TEACHCEN_MICROCLASS || teachTaskType == TeachTaskType.QAService_DQA || teachTaskType == TeachTaskType.TEACHCEN_MATERIAL || teachTaskType == TeachTaskType.TEACHCEN_WEBLINK)
                        return true;
                    return false;
                case HotType.TestPaper:
                    if (teachTaskType == TeachTaskType.TEACHCEN_IM || teachTaskType == TeachTaskType.TEACHCEN_MICROCLASS || teachTaskType == TeachTaskType.TEACHCEN_WRITE)
                        return true;
                    return false;
                case HotType.Game:
                    if (teachTaskType == TeachTaskType.TEACHCEN_IM || teachTaskType == TeachTaskType.TEACHCEN_MICROCLASS || teachTaskType == TeachTaskType.TEACHCEN_WRITE)
                        return true;
                    return false;
                default:
                    return false;
            }
        }
        /// <summary>
        /// 资源类型数量是否超过允许范围
        /// </summary>
        /// <param name="teachTaskType">子任务类型</param>
        /// <param name="hotType">资源类型</param>
        /// <param name="taskFileInfo">待插入的附件文件信息</param>
        /// <returns>是否显示任务类型不支持提示,true-显示，false-不显示</returns>
        private bool IsOverflow(TeachTaskType teachTaskType,HotType hotType,TaskFileInfo taskFileInfo)
        {
            // Chooses which list to count and which limit to compare it against, depending on task
            // type and resource kind. It reports overflow once the count has reached the limit.
            // Example: a micro-class task with MaxVideoCount 1 and one video already returns true
            // for another video.
            var typeS = BusinessFactory.GetInstance().GetResourceTypeService();
            int resCount;
            int resMax;

            switch (teachTaskType)
            {
                case TeachTaskType.TEACHCEN_IM:
                    if (hotType == HotType.MindMap)//导图单独计数
                    {
                        resCount = CurrentTeachChildTaskInfo.Resources.Count(r => typeS.GetHotTypeBySubContentType(r.SubContentType) == HotType.MindMap);
                        resMax = CurrentTeachChildTaskInfo.MaxMapCount;
                        break;
                    }
                    if (hotType == HotType.TestPaper || hotType == HotType.Game)
                    {
                        // Test papers and games share one count that is checked against
                        // MaxPaperCount.
                        resCount = CurrentTeachChildTaskInfo.Papers.Count;
                        resMax = CurrentTeachChildTaskInfo.MaxPaperCount;
                    }
                    else
                    {
                        // Other IM resources count everything in Resources except mind maps,
                        // against MaxResourceCount.
                        resCount = CurrentTeachChildTaskInfo.Resources.Count(r => typeS.GetHotTypeBySubContentType(r.SubContentType) != HotType.MindMap);
                        resMax = CurrentTeachChildTaskInfo.MaxResourceCount;
                    }
                    break;
                case TeachTaskType.QAService_QA:
                    if (hotType == HotType.MindMap)
                    {
                        resCount = CurrentTeachChildTaskInfo.Resources.Count(r => typeS.GetHotTypeBySubContentType(r.SubContentType) == HotType.MindMap);
                        // QA tasks check mind maps and other resources against the same
                        // MaxResourceCount, each kind counted separately.
                        resMax = CurrentTeachChildTaskInfo.MaxResourceCount;
                    }
                    else
                    {
                        resCount = CurrentTeachChildTaskInfo.Resources.Count(r => typeS.GetHotTypeBySubContentType(r.SubContentType) != HotType.MindMap);
                        resMax = CurrentTeachChildTaskInfo.MaxResourceCount;
                    }
                    break;   
                case TeachTaskType.TEACHCEN_MICROCLASS:


                    if (hotType == HotType.TestPaper || hotType == HotType.Game)
                    {
                        resCount = CurrentTeachChildTaskInfo.Papers.Count;
                        resMax = CurrentTeachChildTaskInfo.MaxPaperCount;
                    }
                    else if (FileUtils.IsVideo(taskFileInfo.Format))
                    {
                        resCount = CurrentTeachChildTaskInfo.Videos.Count;
                        resMax = CurrentTeachChildTaskInfo.MaxVideoCount;
                    }
                    else
                    {
                        // For micro-class tasks, files that are neither papers nor videos are
                        // counted against all of Resources, mind maps included.
                        resCount=CurrentTeachChildTaskInfo.Resources.Count;
                        resMax = CurrentTeachChildTaskInfo.MaxResourceCount;
                    }
                        
                break;
                default:
                // Every other task type counts all of Resources against MaxResourceCount.
                resCount=CurrentTeachChildTaskInfo.Resources.Count;
                resMax = CurrentTeachChildTaskInfo.MaxResourceCount;
                break;
            }
            // Reaching the limit counts as overflow. With a limit of 3 and 3 resources, a fourth
            // is refused, and a limit of 0 refuses everything.
            if(resCount<resMax)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 重复性校验
        /// </summary>
        /// <param name="taskFileInfo"></param>
        /// <returns></returns>
        private bool IsRepeat(TaskFileInfo taskFileInfo)
        {
            // A file is a duplicate when any of the three lists holds an entry with the same
            // ContentNo and SubContentType, the same match DeleteResourceCommand_Execute uses.
            if (CurrentTeachChildTaskInfo.Resources.FirstOrDefault(tf => tf.ContentNo == taskFileInfo.ContentNo && tf.SubContentType == taskFileInfo.SubContentType) != null)
            {
                return true;
            }
          if (CurrentTeachChildTaskInfo.Papers.FirstOrDefault(tf => tf.ContentNo == taskFileInfo.ContentNo && tf.SubContentType == taskFileInfo.SubContentType) != null)
          {
              return true;
          }
          if (CurrentTeachChildTaskInfo.Videos.FirstOrDefault(tf => tf.ContentNo == taskFileInfo.ContentNo && tf.SubContentType == taskFileInfo.SubContentType) != null)
          {
              return true;
          }         
            return false;
        }
            /// <summary>
        /// 获取是否允许重提默认值
        /// </summary>
        /// <param name="teachTaskType">任务类型</param>
        /// <returns>默认是否允许重提</returns>
        private bool GetDefaultResubmit(TeachTaskType teachTaskType)
        {
            // Resubmission defaults to allowed only when the type supports it and the stage is not
            // PlanEditing.
            if (!SystemConfigUtils.GetCanResubmit(teachTaskType))
            {
                return false;
            }
            if (_teachTaskPart == TeachTaskPart.PlanEditing)//备课环节不允许重提
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 获取是否允许点评默认值
        /// </summary>
        /// <param name="teachTaskType">任务类型</param>
        /// <returns>默认是否允许点评</returns>
        private bool GetDefaultAllowEval(TeachTaskType teachTaskType)
        {
            // The evaluation default simply follows whether the type supports evaluation.
            if (!SystemConfigUtils.GetIsAllowEval(teachTaskType))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 获取是否允许自动退回默认值
        /// </summary>
        /// <param name="teachTaskType">任务类型</param>
        /// <returns>默认是否自动退回</returns>
        private bool GetDefaultSendBack(TeachTaskType teachTaskType)
        {
            // Both paths return false, so automatic send-back defaults to off for every type.
            if (!SystemConfigUtils.GetAllowSendBack(teachTaskType))
            {
                return false;
            }
            return false;
        }
        /// <summary>
        /// 获取是否允许错题收录默认值
        /// </summary>
        /// <returns></returns>
        private bool GetDefaultGleanWrongQuestion()
        {
            // Wrong-question collection defaults to off regardless of type.
            return false;
        }

        /// <summary>
        /// Builds a whole-class applicable object for a class found in _suitClasses, or returns
        /// null when it is not found. Both selected and total counts are set to the class's student
        /// number, and the flags take the defaults for the current task type.
        /// </summary>
        private TeachTaskApplicableObjectInfo GetClassSelecteAllObject(string classId, string className)
        {
            TeachTaskApplicableObjectInfo teachTaskApplicableObjectInfo;
            //3.获取班级是否是适用班级,返回null表示适用班级中没有添加原应用班级
            var suitClass = _suitClasses.FirstOrDefault(c => c.ClassId == classId);
            if (suitClass == null)
            {
                return null;
            }
            teachTaskApplicableObjectInfo = new TeachTaskApplicableObjectInfo
                {
                    ClassId = classId,
                    ClassName = className,
                    IsResourceGroup = false,
                    IsGroup = suitClass.IsGroup,
                    CanResubmit = GetDefaultResubmit(CurrentTeachChildTaskInfo.TeachTaskType),
                    IsAllowEval = GetDefaultAllowEval(CurrentTeachChildTaskInfo.TeachTaskType),
                    AutoSendBack = GetDefaultSendBack(CurrentTeachChildTaskInfo.TeachTaskType),
                    SelectedNumber = suitClass.StudentNum,
                    StudentNumber = suitClass.StudentNum,
                    GleanWrongQuestion=GetDefaultGleanWrongQuestion()
            };
            return teachTaskApplicableObjectInfo;
        }
        /// <summary>
        /// Loads the applicable objects of an existing child task from the server, keyed by course
        /// task id, sub-task id and second activity type. Each returned class is mapped into a
        /// TeachTaskApplicableObjectInfo; on failure the error is logged and an empty collection is
        /// returned.
        /// </summary>
        private ObservableCollection<TeachTaskApplicableObjectInfo> GetTaskApplicableObjectInfos()
        {
            var bodyInfo = new GetSubTaskGroupInfoReq
                {
                    courseTaskId = CurrentTeachChildTaskInfo.CourseTaskId,
                    subCourseTaskId = CurrentTeachChildTaskInfo.TaskId,
                    secondActivityType = CurrentTeachChildTaskInfo.SecondTeachTaskType
                };
            GetSubTaskGroupInfoResp respInfo;
            string errMsg;
            var teachTaskApplicableObjectInfos = new AsyncObservableCollection<TeachTaskApplicableObjectInfo>();
            // GetJsonData reports success through its return value, and the response and error
            // text come back as out parameters.
            if (
                BusinessLaunchCommonFactory.GetInstance()
                                           .
                                           GetJsonDataService<GetSubTaskGroupInfoReq, GetSubTaskGroupInfoResp>().
                                           GetJsonData(bodyInfo, out respInfo, out errMsg))
            {

                // A successful call with no response or no class list also yields an empty
                // collection.
                if (respInfo == null || respInfo.classList == null)
                {
                    return teachTaskApplicableObjectInfos;
                }
                foreach (var responseClass in respInfo.classList)
                {
                    // Every flag in the response is text and counts as true only when it is
                    // exactly "1"; null, empty or any other value gives false. A publishType of
                    // "1" marks a resource-group object.
                    var teachTaskApplicableObjectInfo = new TeachTaskApplicableObjectInfo
                        {
                            ClassId = responseClass.classId,
                            ClassName = responseClass.className,
                            PublishId = responseClass.publishId,
                            IsGroup = !string.IsNullOrEmpty(responseClass.isGroup) && responseClass.isGroup == "1",
                            IsResourceGroup =
                                !string.IsNullOrEmpty(responseClass.publishType) && responseClass.publishType == "1",
                            IsAllowEval =
                                !string.IsNullOrEmpty(responseClass.isAllowEval) && responseClass.isAllowEval == "1",
                            CanResubmit =
                                !string.IsNullOrEmpty(responseClass.canReSubmit) && responseClass.canReSubmit == "1",
                            AutoSendBack =
                                !string.IsNullOrEmpty(responseClass.autoSendBack) && responseClass.autoSendBack == "1",
                            GleanWrongQuestion=!string.IsNullOrEmpty(responseClass.errorCollectionFlag)&&responseClass.errorCollectionFlag
                            =="1"
                        };
                    var applicableStudentNumber = 0;
                    if (responseClass.groupList != null)
                    {
                        foreach (var group in responseClass.groupList)
                        {
                            var groupInfo = new TeachTaskApplicableGroupInfo
                                {
                                    GroupId = group.groupId,
                                    GroupName = group.groupName
                                };
                            if (group.student4GroupList != null)
                            {
                                var studentInfos = new List<TeachTaskApplicableStudentInfo>();
                                foreach (var student in group.student4GroupList)
                                {
                                    var studentInfo = new TeachTaskApplicableStudentInfo { StudentId = student.studentId };
                                    studentInfos.Add(studentInfo);
                                }
                                groupInfo.StudentInfos = studentInfos;
                            }
                            if (group.resourceList != null)
                            {
                                var resourceInfos = new List<TeachTaskApplicableResourceInfo>();
                                foreach (var resource in group.resourceList)
                                {
                                    var resourceInfo = new TeachTaskApplicableResourceInfo()
                                        {
                                            ContentId = resource.contentId,
                                            ContentType = resource.contentType
                                        };
                                    resourceInfos.Add(resourceInfo);
                                }
                                groupInfo.ResourceInfos = resourceInfos;
                            }
                            // Student counts from all groups of the class are summed into
                            // applicableStudentNumber.
                            applicableStudentNumber += groupInfo.StudentInfos.Count;
                            teachTaskApplicableObjectInfo.GroupInfos.Add(groupInfo);
                        }
                    }
                    //计算已选数
                    if (teachTaskApplicableObjectInfo.IsResourceGroup)
                    {
                        // A resource-group object counts its groups as selected; otherwise the
                        // selected number is the summed students. Example: groups of 5 and 7
                        // students give 2 for a resource-group object and 12 for any other.
                        teachTaskApplicableObjectInfo.SelectedNumber = teachTaskApplicableObjectInfo.GroupInfos.Count;
                    }
                    else
                    {
                        teachTaskApplicableObjectInfo.SelectedNumber = applicableStudentNumber;
                    }
                    //获取班级总人数
                    var suitClass =
                        _suitClasses.FirstOrDefault(c => c.ClassId == teachTaskApplicableObjectInfo.ClassId);
                    if (suitClass != null)
                    {
                        // The class total comes from the matching suit class. A class missing from
                        // _suitClasses keeps the StudentNumber the new object started with.
                        teachTaskApplicableObjectInfo.StudentNumber = suitClass.StudentNum;
                    }

                    teachTaskApplicableObjectInfos.Add(teachTaskApplicableObjectInfo);
                }

            }
            else
            {
                Log.Write(Log.LogType.Error, "获取子任务适用对象详情出错", errMsg, "");
            }
            return teachTaskApplicableObjectInfos;
        }
        /// <summary>
        /// Builds the settings summary for the task: the answer time when the type supports one,
        /// then yes or no for evaluation, resubmission, automatic send-back and wrong-question
        /// collection, each only when the type supports it. Parts are joined by two spaces.
        /// </summary>
        private string GetAppliableObjectBeenSettingInfo()
        {
            var separator = "  ";
            var setMsg = string.Empty;
            if (SystemConfigUtils.IsSupportAnswerTime(CurrentTeachChildTaskInfo.TeachTaskType))
            {
                // Example with a 30-minute limit: reply-time label, then "30", then the minutes
                // label. Without a limit, the no-limit text follows the label.
                var timeMsg = CurrentTeachChildTaskInfo.IsAnswerTimeNoLimit ? LanguageFactory.GetStringByKey("GlobalLanguage_ReplyTimef") + LanguageFactory.GetStringByKey("GlobalLanguage_NoLimit") :  LanguageFactory.GetStringByKey("GlobalLanguage_ReplyTimef")+CurrentTeachChildTaskInfo.AnswerTime+LanguageFactory.GetStringByKey("GlobalLanguage_Mins");
                if (string.IsNullOrEmpty(setMsg))
                {
                    setMsg += timeMsg;
                }
                else
                {
                    setMsg = setMsg + separator + timeMsg;
                }
            }
            // With no applicable objects only the answer time part is returned, or an empty string
            // when the type has no answer time.
            if(!CurrentTeachChildTaskInfo.TeachTaskApplicableObjectInfos.Any())
            {
                return setMsg;
            }
            // The flags are read from the first applicable object only, so every class is shown as
            // sharing that object's settings.
            var appliableObjectInfo = CurrentTeachChildTaskInfo.TeachTaskApplicableObjectInfos[0];
            if (SystemConfigUtils.GetIsAllowEval(CurrentTeachChildTaskInfo.TeachTaskType))
            {
                var info = appliableObjectInfo.IsAllowEval ? LanguageFactory.GetStringByKey("GlobalLanguage_Yes") : LanguageFactory.GetStringByKey("GlobalLanguage_No1");
                if (string.IsNullOrEmpty(setMsg))
                {
                    // Each part is its label, a full-width colon and the yes or no text. The
                    // separator is added only when something comes before it.
                    setMsg = setMsg + LanguageFactory.GetStringByKey("GlobalLanguage_AllowPeerAssessment") +"：" + info;
                }
                else
                {
                    setMsg = setMsg + separator + LanguageFactory.GetStringByKey("GlobalLanguage_AllowPeerAssessment") +"：" + info;
                }
            }
            if (SystemConfigUtils.GetCanResubmit(CurrentTeachChildTaskInfo.TeachTaskType))
            {
                var info = appliableObjectInfo.CanResubmit ? LanguageFactory.GetStringByKey("GlobalLanguage_Yes") : LanguageFactory.GetStringByKey("GlobalLanguage_No1");
                if (string.IsNullOrEmpty(setMsg))
                {
                    setMsg = setMsg +LanguageFactory.GetStringByKey("GlobalLanguage_AllowRepeatedAnswer") + "：" + info;
                }
                else
                {
                    setMsg = setMsg + separator +LanguageFactory.GetStringByKey("GlobalLanguage_AllowRepeatedAnswer") + "：" + info;
                }
            }
            if (SystemConfigUtils.GetAllowSendBack(CurrentTeachChildTaskInfo.TeachTaskType))
            {
                var info = appliableObjectInfo.AutoSendBack ? LanguageFactory.GetStringByKey("GlobalLanguage_Yes") : LanguageFactory.GetStringByKey("GlobalLanguage_No1");
                if (string.IsNullOrEmpty(setMsg))
                {
                    setMsg = setMsg + LanguageFactory.GetStringByKey("TeachTaskPlayer_AutomaticallySendback") +"：" + info;
                }
                else
                {
                    setMsg = setMsg + separator + LanguageFactory.GetStringByKey("TeachTaskPlayer_AutomaticallySendback") + "：" + info;
                }
            }
            if (SystemConfigUtils.IsSupportGleanWrongQuestion(CurrentTeachChildTaskInfo.TeachTaskType))
            {
                var info = appliableObjectInfo.GleanWrongQuestion ? LanguageFactory.GetStringByKey("GlobalLanguage_Yes") : LanguageFactory.GetStringByKey("GlobalLanguage_No1");
                if (string.IsNullOrEmpty(setMsg))
                {
                    setMsg = setMsg + LanguageFactory.GetStringByKey("GlobalLanguage_CollectErrsOnTime") + "：" + info;
                }
                else
                {
                    setMsg = setMsg + separator + LanguageFactory.GetStringByKey("GlobalLanguage_CollectErrsOnTime") + "：" + info;
                }
            }
            return setMsg;
        }
        /// <summary>
        /// Builds a list joined by a full-width comma, with one entry per applicable object. Each
        /// entry is the class name from _suitClasses, or a generic label when the class is not
        /// found or the list is null, followed by a group count or a people count.
        /// </summary>
        private string GetApplialeClassBeenSettingInfo()
        {
            var separator = "，";
            var applicableMsg = string.Empty;
            foreach (var teachTaskApplicableObjectInfo in CurrentTeachChildTaskInfo.TeachTaskApplicableObjectInfos)
            {
                if (!string.IsNullOrEmpty(applicableMsg))
                {
                    applicableMsg += separator;
                }
                var className = LanguageFactory.GetStringByKey("GlobalLanguage_SuitableClass5");
                if (_suitClasses != null)
                {
                
                var suitClass = _suitClasses.FirstOrDefault(t => t.ClassId == teachTaskApplicableObjectInfo.ClassId);
                    if (suitClass != null)
                    {
                        className = suitClass.ClassName;
                    }
                }
                string selectMsg;
                if (teachTaskApplicableObjectInfo.IsResourceGroup)
                {
                    selectMsg = string.Format(LanguageFactory.GetStringByKey("TeachTaskPlayer_GroupFormat"), teachTaskApplicableObjectInfo.GroupInfos.Count);
                }
                else
                {
                    // Only in the LearnRsource category are whole-class objects shown as a people
                    // count. In other categories the group count is shown even for whole-class
                    // objects.
                    if (_teachTaskCategory == TeachTaskCategory.LearnRsource)
                    {
                        int selectedNumberTemp = 0;
                        // The people count is SelectedNumber when the object has no groups,
                        // otherwise the summed group students. Example: a whole-class object built
                        // for a class of 40 with no groups shows 40.
                        if (CollectionUtils.IsEmpty(teachTaskApplicableObjectInfo.GroupInfos))
                        {
                            selectedNumberTemp = teachTaskApplicableObjectInfo.SelectedNumber;
                        }
                        else
                        {
                            foreach (var teachTaskApplicableGroupInfo in teachTaskApplicableObjectInfo.GroupInfos)
                            {
                                selectedNumberTemp += teachTaskApplicableGroupInfo.StudentInfos.Count;
                            }
                        }
                      selectMsg = string.Format(LanguageFactory.GetStringByKey("TeachTaskPlayer_PeopleFormat"), selectedNumberTemp);
                    }
                    else
                    {
                        selectMsg = string.Format(LanguageFactory.GetStringByKey("TeachTaskPlayer_GroupFormat"), teachTaskApplicableObjectInfo.GroupInfos.Count);
                    }
                }
                var tempMsg = className + selectMsg;
                applicableMsg += tempMsg;
            }
            return applicableMsg;
        }
        /// <summary>
        /// Splits old and new class ids into ids to add, found only in the new list, and ids to
        /// remove, found only in the old list. Example: old A,B and new B,C give add C and remove
        /// A. When one side is null or empty, the other list itself is returned as the whole
        /// result.
        /// </summary>
        private void CompareClassId(List<string> oldClassIds, List<string> newClassIds, out List<string> addClassIds, out List<string> removeClassIds)
        {
            addClassIds = new List<string>();
            removeClassIds = new List<string>();
           if(newClassIds==null  || !newClassIds.Any())
           {
               removeClassIds = oldClassIds;
               return;
           }
            if(oldClassIds==null || !oldClassIds.Any())
            {
                addClassIds = newClassIds;
                return;
            }
            foreach (var oldClassId in oldClassIds)
            {
                // The null test means a null id never matches, so a null in the old list is always
                // reported as removed and a null in the new list as added.
                if (!newClassIds.Any(cId => cId != null && cId == oldClassId))
                {
                    removeClassIds.Add(oldClassId);
                }
            }
            foreach (var newClassId in newClassIds)
            {
                if (!oldClassIds.Any(cId => cId != null && cId == newClassId))
                {
                    addClassIds.Add(newClassId);
                }
            }
        }
        /// <summary>
        /// Runs only from ResetApplicableObject on init. A new task gets one whole-class object per
        /// suit class; an existing task loads its objects from the server and then applies class
        /// changes. Both paths end by refreshing the two summaries.
        /// </summary>
        private void InitApplicableObject(List<string> addClassList, List<string> removeClassList)
        {
            if (_isNew)
            {
                // With no suit classes a new task keeps its current applicable objects, and the
                // summaries are not refreshed.
                if(_suitClasses==null || !_suitClasses.Any())
                {
                    return;
                }
                var taskApplicableObjectInfos = new List<TeachTaskApplicableObjectInfo>();
                foreach (var suitClass in _suitClasses)
                {
                    var newApplicableObjectInfo = GetClassSelecteAllObject(suitClass.ClassId, suitClass.ClassName);
                    if (newApplicableObjectInfo != null)
                    {
                        taskApplicableObjectInfos.Add(newApplicableObjectInfo);
                    }
                
                }
                CurrentTeachChildTaskInfo.TeachTaskApplicableObjectInfos = taskApplicableObjectInfos.ToObservableCollection();
            }
            else
            {
                CurrentTeachChildTaskInfo.TeachTaskApplicableObjectInfos = GetTaskApplicableObjectInfos();
                // On init, ResetApplicableObject has already stored the new list in _suitClasses
                // before comparing, so old and new ids are identical and this call only rebuilds
                // the summaries.
                SuitClassChanged(addClassList, removeClassList);
            }
            CurrentTeachChildTaskInfo.ApplicableClass = GetApplialeClassBeenSettingInfo();
            CurrentTeachChildTaskInfo.ApplicableObject = GetAppliableObjectBeenSettingInfo(); 
        }
        /// <summary>
        /// Removes the objects of classes that left the suit list and adds a whole-class object for
        /// each class that joined. The summaries are then refreshed.
        /// </summary>
        private void SuitClassChanged(List<string> addClassList, List<string> removeClassList)
        {
            if (removeClassList != null && removeClassList.Any())
            {
                foreach (var classId in removeClassList)
                {
                    var taskApplicableObjectInfo = CurrentTeachChildTaskInfo.TeachTaskApplicableObjectInfos.FirstOrDefault(a => a.ClassId == classId);
                    // Only the first object with that class id is removed.
                    CurrentTeachChildTaskInfo.TeachTaskApplicableObjectInfos.Remove(taskApplicableObjectInfo);
                }
            }
            if (addClassList != null && addClassList.Any())
            {
                foreach (var classId in addClassList)
                {
                    var tempSuitClass = _suitClasses.FirstOrDefault(c => c.ClassId == classId);
                    var className =  tempSuitClass==null?"":tempSuitClass.ClassName;
                    var newApplicableObjectInfo = GetClassSelecteAllObject(classId, className);
                    // Joining classes copy the four flags from the first existing object, keeping
                    // the shared settings that the summary reads from that first object.
                    if (CurrentTeachChildTaskInfo.TeachTaskApplicableObjectInfos.Any())
                    {
                        var applicableObjectInfo = CurrentTeachChildTaskInfo.TeachTaskApplicableObjectInfos[0];
                        newApplicableObjectInfo.IsAllowEval = applicableObjectInfo.IsAllowEval;
                        newApplicableObjectInfo.CanResubmit = applicableObjectInfo.CanResubmit;
                        newApplicableObjectInfo.AutoSendBack = applicableObjectInfo.AutoSendBack;
                        newApplicableObjectInfo.GleanWrongQuestion = applicableObjectInfo.GleanWrongQuestion;
                    }
                    if (newApplicableObjectInfo != null)
                    {
                        CurrentTeachChildTaskInfo.TeachTaskApplicableObjectInfos.Add(newApplicableObjectInfo);
                    }
                }
            }
            CurrentTeachChildTaskInfo.ApplicableClass = GetApplialeClassBeenSettingInfo();
            CurrentTeachChildTaskInfo.ApplicableObject = GetAppliableObjectBeenSettingInfo(); 
        }
        /// <summary>
        /// A category change discards every applicable object, including server-loaded and
        /// resource-group ones, and rebuilds one whole-class object per suit class.
        /// </summary>
        private void TeachTaskCategoryChanged()
        {
            CurrentTeachChildTaskInfo.TeachTaskApplicableObjectInfos.Clear();
            foreach (var suitClass in _suitClasses)
            {
                var newApplicableObjectInfo = GetClassSelecteAllObject(suitClass.ClassId, suitClass.ClassName);
                if (newApplicableObjectInfo != null)
                {
                    CurrentTeachChildTaskInfo.TeachTaskApplicableObjectInfos.Add(newApplicableObjectInfo);
                }
            }
            CurrentTeachChildTaskInfo.ApplicableClass = GetApplialeClassBeenSettingInfo();
            CurrentTeachChildTaskInfo.ApplicableObject = GetAppliableObjectBeenSettingInfo(); 
        }
        /// <summary>
        /// Receives the dialog result as a List&lt;object&gt;: the first item is the new
        /// List&lt;TeachTaskApplicableObjectInfo&gt; and the second is the answer time. A payload
        /// with any other shape is ignored, and the registration is then kept.
        /// </summary>
        private void ApplicableObjectBeenSet(object obj)
        {

            if (obj == null)
            {
                return;
            }
            var tempList = obj as List<object>;
            if (tempList == null||tempList.Count<2)
            {
                return;
            }
            if(tempList[0]==null||tempList[1]==null)
                {
                    return;
                }
                // If the first item is not that list type, the objects are left as they were, but
                // the answer time is still applied.
                var applicableObjectInfo = tempList[0] as List<TeachTaskApplicableObjectInfo>;
                if(applicableObjectInfo!=null)
                {
                        CurrentTeachChildTaskInfo.TeachTaskApplicableObjectInfos =
                            applicableObjectInfo.ToObservableCollection();
                }
                // Convert.ToInt32 accepts any convertible value. A value of 0 means no limit: 0
                // sets IsAnswerTimeNoLimit to true, while 45 sets a 45 limit and clears it.
                var answerTime = Convert.ToInt32(tempList[1]);
            CurrentTeachChildTaskInfo.AnswerTime = answerTime;
            CurrentTeachChildTaskInfo.IsAnswerTimeNoLimit = (answerTime == 0);
            CurrentTeachChildTaskInfo.ApplicableClass = GetApplialeClassBeenSettingInfo();
            CurrentTeachChildTaskInfo.ApplicableObject = GetAppliableObjectBeenSettingInfo();
            // The registration is removed after a valid reply, so each later opening of the dialog
            // registers again.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(TeachTaskMsg.MSG_APPLICABLEOBJECTSET,this);
        }
        /// <summary>
        /// Picks the localized text describing which resources a task type accepts, shown when
        /// GetInsertType returns TypeComply. Types without a case get a generic not-supported text.
        /// </summary>
        private string GetTypeComplyTip(TeachTaskType teachTaskType)
        {
            string msg;
            switch (teachTaskType)
            {
                case TeachTaskType.TEACHCEN_IM:
                    msg = LanguageFactory.GetStringByKey("TeachTaskPlayer_PrepareLessonSupportLibRes");
                    break;
                case TeachTaskType.TEACHCEN_MATERIAL:
                    msg = LanguageFactory.GetStringByKey("TeachTaskPlayer_SupportMeterialLibRes");
                    break;
                case TeachTaskType.TEACHCEN_MICROCLASS:
                    msg = LanguageFactory.GetStringByKey("TeachTaskPlayer_MicroCurriculumSupportResource");
                    break;
                case TeachTaskType.TEACHCEN_WRITE:
                    msg = LanguageFactory.GetStringByKey("TeachTaskPlayer_TestTaskSupport");
                    break;
                case TeachTaskType.TEACHCEN_VOTE:
                    msg = LanguageFactory.GetStringByKey("TeachTaskPlayer_VoteTaskResSupport");
                    break;
                case TeachTaskType.QAService_QA:
                    msg = LanguageFactory.GetStringByKey("TeachTaskPlayer_DiscussTaskSupportRes");
                    break;
                case TeachTaskType.QAService_DQA:
                    msg = LanguageFactory.GetStringByKey("TeachTaskPlayer_WorksTypeTaskSupportLibRes");
                    break;
                case TeachTaskType.ToolType_Mindmap:
                    msg = LanguageFactory.GetStringByKey("TeachTaskPlayer_MindmapTaskSupport");
                    break;
                case TeachTaskType.ToolType_GeoNote:
                    msg = LanguageFactory.GetStringByKey("TeachTaskPlayer_GeoPanelSupport");
                    break;
                case TeachTaskType.TEACHCEN_WEBLINK:
                    msg = LanguageFactory.GetStringByKey("TeachTaskPlayer_OtherTypeTaskSupportRes");
                    break;
                default:
                    msg = LanguageFactory.GetStringByKey("GlobalLanguage_ResourceTypeNotSupport");
                    break;
            }
            return msg;
        }
        /// <summary>
        /// 设置活动时间
        /// </summary>
        /// <param name="activetyTimeInfo"></param>
        public void SetActiveTime(TaskActivityTimeInfo activetyTimeInfo)
        {
            // Only stored for the next applicable-object dialog; the task info is not changed.
            _taskActivetyTimeInfo = activetyTimeInfo;
        }
        /// <summary>
        /// 插入新的资源
        /// </summary>
        /// <param name="resource"></param>
        public void AddResources(resource resource,bool alertMsg=true)
        {
            // Converts the resource to a TaskFileInfo and lets GetInsertType decide where it
            // belongs. It then adds the file to Videos, Papers or Resources, notifies that list
            // and sets the edit flag; every other result is a refusal that is reported in a prompt
            // when alertMsg is true.
            var taskService = new TaskModelConverterService();
            var taskFileInfo = taskService.ResourceConverterToTaskFile(resource);
            var insertType = GetInsertType(CurrentTeachChildTaskInfo.TeachTaskType, taskFileInfo);
            switch (insertType)
            {
                case InsertType.InsertVideo:
                    CurrentTeachChildTaskInfo.Videos.Add(taskFileInfo);
                    CurrentTeachChildTaskInfo.NotifyPropertyName("Videos");
                    CurrentTeachChildTaskInfo.SetEditFlag(true);
                    break;
                case InsertType.InsertPaper:
                    CurrentTeachChildTaskInfo.Papers.Add(taskFileInfo);
                    CurrentTeachChildTaskInfo.NotifyPropertyName("Papers");
                    CurrentTeachChildTaskInfo.SetEditFlag(true);
                    break;
                case InsertType.InsertResource:
                    CurrentTeachChildTaskInfo.Resources.Add(taskFileInfo);
                    if (CurrentTeachChildTaskInfo.TeachTaskType == TeachTaskType.QAService_QA)
                    {
                        // For QA tasks the new resource is also added, by ContentId, to every
                        // group of every resource-group object. This mirrors the group removal in
                        // DeleteResourceCommand_Execute.
                        foreach (var taskApplicableObjectInfo in CurrentTeachChildTaskInfo.TeachTaskApplicableObjectInfos)
                        {
                            if (taskApplicableObjectInfo.IsResourceGroup)
                            {
                                foreach (var groupInfo in taskApplicableObjectInfo.GroupInfos)
                                {
                                    groupInfo.ResourceInfos.Add(new TeachTaskApplicableResourceInfo()
                                        {
                                            ContentId = taskFileInfo.ContentId,
                                            ContentType = taskFileInfo.ContentType
                                        });
                                }
                            }
                          
                        }
                    }
                    //存储资源标识
                    if (CurrentTeachChildTaskInfo.TeachTaskType == TeachTaskType.TEACHCEN_WRITE || CurrentTeachChildTaskInfo.TeachTaskType == TeachTaskType.ToolType_Mindmap || CurrentTeachChildTaskInfo.TeachTaskType == TeachTaskType.ToolType_GeoNote)
                    {
                        // Writing, mind-map and GeoNote tasks also record the added resource's
                        // ContentId on the task info, replacing any earlier value.
                        CurrentTeachChildTaskInfo.ContentId = taskFileInfo.ContentId;
                    }
                    CurrentTeachChildTaskInfo.NotifyPropertyName("Resources");
                    CurrentTeachChildTaskInfo.SetEditFlag(true);
                    break;
                case InsertType.InsertMindMap:
                    // Mind maps accepted by IM tasks go into Resources like other resources, where
                    // CheckOnly and IsOverflow find them by HotType.
                    CurrentTeachChildTaskInfo.Resources.Add(taskFileInfo);
                    CurrentTeachChildTaskInfo.NotifyPropertyName("Resources");
                    CurrentTeachChildTaskInfo.SetEditFlag(true);
                    break;
                default:
                    // With alertMsg false every refusal is silent.
                    if (!alertMsg)
                    {
                        return;
                    }
                    if (insertType == InsertType.TypeComply)
                    {
                        var typeMsg = GetTypeComplyTip(CurrentTeachChildTaskInfo.TeachTaskType);
                  
                       
                        // Prompts go through DispatcherUtils.Invoke, as the checks in IsModified
                        // do.
                        DispatcherUtils.Invoke((() => MsgBoxService.ShowMsg(typeMsg, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.OnlyOne)));
                        return;
                    }

                    var languageType = BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType();
                    // Refusals other than TypeComply show the InsertType value's own localized
                    // text in the current language.
                    var msg = languageType == LanguageType.zh_CN ? insertType.EnumToString() : insertType.EnumToEnglishString();
                    DispatcherUtils.Invoke((() => MsgBoxService.ShowMsg(msg, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.OnlyOne)));
                    break;
            }
        }
        /// <summary>
        /// 重新设置适用对象
        /// </summary>
        /// <param name="isInit"></param>
        /// <param name="isCategoryChanged"></param>
        /// <param name="isSuitClassChanged"></param>
        /// <param name="teachTaskCategory"></param>
        /// <param name="suitClassInfos"></param>
        public void ResetApplicableObject(bool isInit, bool isCategoryChanged, bool isSuitClassChanged,TeachTaskCategory teachTaskCategory,List<TeachTaskSuitClass> suitClassInfos )
        {
            // On init the new list is stored first, so the comparison below sees identical old and
            // new ids. Otherwise the old ids come from the list stored by the previous call.
            if (isInit)
            {
                _suitClasses = suitClassInfos;
            }
            var suitClassIdsOld = new List<string>();
            var suitClassIdsNew = new List<string>();
            if (_suitClasses != null)
            {
                foreach (var suitClassInfo in _suitClasses)
                {
                    suitClassIdsOld.Add(suitClassInfo.ClassId);
                }
            }
            if (suitClassInfos != null)
            {
                foreach (var suitClassInfo in suitClassInfos)
                {
                    suitClassIdsNew.Add(suitClassInfo.ClassId);
                }
            }
            List<string> classAddList;
            List<string> classRemoveList;
            // Old and new class ids are compared before _suitClasses is overwritten. After this
            // point the new list and category are current for every helper.
            CompareClassId(suitClassIdsOld, suitClassIdsNew, out classAddList, out classRemoveList);
            _suitClasses = suitClassInfos;
            _teachTaskCategory = teachTaskCategory;
            // Init builds or loads the applicable objects, marks the task info, each vote item and
            // this view model as loaded, and returns. The category and class branches are skipped.
            if (isInit)
            {
                InitApplicableObject(classAddList, classRemoveList);
                CurrentTeachChildTaskInfo.IsLoaded = true;
                foreach (var item in CurrentTeachChildTaskInfo.VoteItems)
                {
                    item.IsLoaded = true;
                }
                IsLoaded = true;
                return;
            }
            // A category change rebuilds every object and takes precedence over a class change
            // passed in the same call.
            if (isCategoryChanged)
            {
                TeachTaskCategoryChanged();
                return;
            }
            if(isSuitClassChanged)
            {
                SuitClassChanged(classAddList, classRemoveList);
            }
            // When neither flag is set only the summaries are rebuilt. After a class change
            // SuitClassChanged has already rebuilt them, so they are built twice.
            CurrentTeachChildTaskInfo.ApplicableClass = GetApplialeClassBeenSettingInfo();
            CurrentTeachChildTaskInfo.ApplicableObject = GetAppliableObjectBeenSettingInfo();
        }
        /// <summary>
        /// 更新资源信息
        /// </summary>
        /// <param name="resource"></param>
        public void RefreshResource(resource resource)
        {
            if(resource==null)
            {
                return;
            }
            var taskService = new TaskModelConverterService();
            var taskTemp = taskService.ResourceConverterToTaskFile(resource);
            // Matches on ContentNo alone, without SubContentType, and updates name and ContentId
            // in place in each list that holds a match.
            var resourceTemp = CurrentTeachChildTaskInfo.Resources.FirstOrDefault(re => re.ContentNo == taskTemp.ContentNo);
            if (resourceTemp != null)
            {
                resourceTemp.ContentName = taskTemp.ContentName;
                resourceTemp.ContentId = taskTemp.ContentId;
                if (CurrentTeachChildTaskInfo.TeachTaskType == TeachTaskType.TEACHCEN_WRITE || CurrentTeachChildTaskInfo.TeachTaskType == TeachTaskType.ToolType_Mindmap || CurrentTeachChildTaskInfo.TeachTaskType == TeachTaskType.ToolType_GeoNote)
                {
                    CurrentTeachChildTaskInfo.ContentId = taskTemp.ContentId;
                }
                // Each list with a match is notified and the task is marked edited. With no match
                // in any list, nothing changes and the edit flag is left alone.
                CurrentTeachChildTaskInfo.NotifyPropertyName("Resources");
                CurrentTeachChildTaskInfo.SetEditFlag(true);
            }
            var videoTemp = CurrentTeachChildTaskInfo.Videos.FirstOrDefault(re => re.ContentNo == taskTemp.ContentNo);
            if (videoTemp != null)
            {
                videoTemp.ContentName = taskTemp.ContentName;
                videoTemp.ContentId = taskTemp.ContentId;
                if (CurrentTeachChildTaskInfo.TeachTaskType == TeachTaskType.TEACHCEN_WRITE || CurrentTeachChildTaskInfo.TeachTaskType == TeachTaskType.ToolType_Mindmap || CurrentTeachChildTaskInfo.TeachTaskType == TeachTaskType.ToolType_GeoNote)
                {
                    CurrentTeachChildTaskInfo.ContentId = taskTemp.ContentId;
                }
                CurrentTeachChildTaskInfo.NotifyPropertyName("Videos");
                CurrentTeachChildTaskInfo.SetEditFlag(true);
            }
            var  paperTemp = CurrentTeachChildTaskInfo.Papers.FirstOrDefault(re => re.ContentNo == taskTemp.ContentNo);
            if (paperTemp != null)
            {
                paperTemp.ContentName = taskTemp.ContentName;
                paperTemp.ContentId = taskTemp.ContentId;
                if (CurrentTeachChildTaskInfo.TeachTaskType == TeachTaskType.TEACHCEN_WRITE || CurrentTeachChildTaskInfo.TeachTaskType == TeachTaskType.ToolType_Mindmap || CurrentTeachChildTaskInfo.TeachTaskType == TeachTaskType.ToolType_GeoNote)
                {
                    CurrentTeachChildTaskInfo.ContentId = taskTemp.ContentId;
                }
                CurrentTeachChildTaskInfo.NotifyPropertyName("Papers");
                CurrentTeachChildTaskInfo.SetEditFlag(true);
            }
        }
    }
}
