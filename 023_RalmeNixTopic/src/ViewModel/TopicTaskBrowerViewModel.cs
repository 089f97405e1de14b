/*
 * Drives the topic-discussion browse screen for one class of a teaching task. InitData stores the
 * class id, task and child task, builds five ButtonState entries in _btnKeys order, and creates
 * the ranking and result-list child view models. The authority commands look up the publish record
 * for _classId, send a request through the JSON data service, and change local state only in the
 * success callback. Ending the topic also disables its button and broadcasts MSG_TASKENDED.
 * Publishing a vote combines ranking data with the suggestion list and hands both to the
 * teach-center service as roll-call media.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using RalmeNix.CommonUIControl.Task;
using RalmeNix.JsonModel.Task.SetSubTaskProperty;
using RalmeNix.JsonModel.Topic.GetTopicSuggestList;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.ViewModel;
using System.Linq;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.JsonModel.Topic.ModifyTaskAuthority;
using RalmeNix.Topic.Service;
using MelroRex.LaunchUtils;
using AddinService.Enum;
using AddinService.Interface.ResourcePlayer;
using AddinService.Message;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.TeachTask;
using AddinService.Model.ResourcePlayer;
using AddinService.Model.SystemConfig;
using AddinService.Model.TeachTask;
using AddinService.EventHandler.Resource;
using System;

namespace RalmeNix.Topic.ViewModel
{
    /// <summary>
    /// 课题讨论浏览界面视图模型
    /// </summary>
    public class TopicTaskBrowerViewModel : ViewModelBase
    {
        #region  属性
        /// <summary>
        /// Set only by InitData; the commands and SetBtnState read these, so InitData must run
        /// before any command executes.
        /// </summary>
        private string _classId;
        private TeachTaskInfo _teachTaskInfo;
    
        /// <summary>
        /// 当前教学任务
        /// </summary>
        private TeachChildTaskInfo _teachChildTask;
      
        /// <summary>
        /// 排名ViewModel
        /// </summary>
        private TaskRankingViewModel _rankViewModel;

        /// <summary>
        /// 课题讨论结果列表ViewModel
        /// </summary>
        private TopicTaskResultListViewModel _resultListViewModel;

        
        #endregion

        #region 依赖属性

        /// <summary>
        /// 级联选择
        /// </summary>
        private bool _isAllowEvalCheck;
       

        /// <summary>
        /// 是否允许小组评价
        /// </summary>
        private bool _isAllowGroupEval;

        /// <summary>
        /// 课题相关按钮状态集合
        /// </summary>
        private ObservableCollection<ButtonState> _BtnStats;

        /// <summary>
        /// 学生排名ViewModel
        /// </summary>
        public TaskRankingViewModel RankViewModel
        {
            get { return _rankViewModel; }
            set
            {
                _rankViewModel = value;
                this.RaisePropertyChanged("RankViewModel");
            }
        }

        /// <summary>
        /// 课题讨论结果列表ViewModel
        /// </summary>
        public TopicTaskResultListViewModel ResultListViewModel
        {
            get { return _resultListViewModel; }
            set
            {
                _resultListViewModel = value;
                this.RaisePropertyChanged("ResultListViewModel");
            }
        }

        /// <summary>
        /// 级联选择
        /// </summary>
        public bool IsAllowEvalCheck
        {
            get { return _isAllowEvalCheck; }
            set
            {
                _isAllowEvalCheck = value;
                this.RaisePropertyChanged("IsAllowEvalCheck");
            }
        }

        /// <summary>
        /// 是否允许小组评价
        /// </summary>
        public bool IsAllowGroupEval
        {
            get { return _isAllowGroupEval; }
            set
            {
                _isAllowGroupEval = value;
                this.RaisePropertyChanged("IsAllowGroupEval");
            }
        }

        /// <summary>
        /// 课题相关按钮状态集合
        /// </summary>
        public ObservableCollection<ButtonState> BtnStats
        {
            get { return _BtnStats; }
            set
            {
                _BtnStats = value;
                this.RaisePropertyChanged("BtnStats");
            }
        }
        #endregion

        #region 命令
        /// <summary>
        /// 允许级联查看命令
        /// </summary>
        public ICommand AllowEvalCommand { get; set; }

        /// <summary>
        /// 允许小组评价命令
        /// </summary>
        public ICommand EachViewCommand { get; set; }

        /// <summary>
        /// 显示投票命令
        /// </summary>
        public ICommand PublishVoteCommand { get; set; }

        /// <summary>
        /// 结束课题命令
        /// </summary>
        public ICommand TopicEndCommand { get; set; }

        /// <summary>
        /// 关闭界面
        /// </summary>
        public ICommand CloseCommand { get; set; }

        #endregion

        #region 方法

        /// <summary>
        /// The order of these keys fixes the order of BtnStats, so BtnStats[2] is the PublishVote
        /// entry and BtnStats[4] is Close. Code throughout compares against these indices, so
        /// reordering the array changes which button each rule affects.
        /// </summary>
        private string[] _btnKeys = new string[] { "IsAllowEval", "IsAllowGroupEval", "PublishVote", "EndTopic", "Close" };

        /// <summary>
        /// 课题讨论浏览界面视图模型
        /// </summary>
        public TopicTaskBrowerViewModel()
        {

            // Only PublishVote has a can-execute check; the other commands are always enabled at
            // the command level and rely on ButtonState.BtnEnable in the view.
            AllowEvalCommand = new RelayCommand(AllowEvalCommandExecute);
            EachViewCommand = new RelayCommand(EachViewCommandExecute);
            PublishVoteCommand = new RelayCommand(PublishVoteCommandExecute, PublishVoteCanExecute);
            TopicEndCommand = new RelayCommand(TopicEndCommandExecute);
            CloseCommand = new RelayCommand<FrameworkElement>(CloseCommandExecute);

        }

        /// <summary>
        /// Order matters here: SetBtnState must build BtnStats before ResultListViewModel receives
        /// BtnStats[2]. SetBtnState also dereferences teachChildTask.TeachTaskPublishClasses, so
        /// teachChildTask must not be null, while teachTaskInfo may be null.
        /// </summary>
        public void InitData(string classId, TeachTaskInfo teachTaskInfo, TeachChildTaskInfo teachChildTask)
        {
            _classId = classId;
            _teachTaskInfo = teachTaskInfo;
            _teachChildTask = teachChildTask;
           
            SetBtnState();
            RankViewModel = new TaskRankingViewModel(_teachChildTask, _classId, true);
            ResultListViewModel = new TopicTaskResultListViewModel(_teachTaskInfo, _teachChildTask, _classId, BtnStats[2]);

      
        }




        /// <summary>
        /// 设置按钮状态
        /// </summary>
        private void SetBtnState()
        {
            // Resets both toggles first, so they stay false when no publish record matches the
            // class.
            IsAllowEvalCheck = false;
            IsAllowGroupEval = false;
            // A fresh collection replaces any earlier one, so views bound to the old items stop
            // receiving updates. PublishVote starts collapsed and every button starts enabled.
            BtnStats = new ObservableCollection<ButtonState>
            {
                new ButtonState
                {
                    BtnKey = _btnKeys[0],
                    BtnEnable = true,
                    BtnVisibility = Visibility.Visible
                },
                new ButtonState
                {
                    BtnKey = _btnKeys[1],
                    BtnEnable = true,
                    BtnVisibility = Visibility.Visible
                },
                new ButtonState
                {
                    BtnKey = _btnKeys[2],
                    BtnEnable = true,
                    BtnVisibility = Visibility.Collapsed
                },
                  new ButtonState
                {
                      BtnKey = _btnKeys[3],
                    BtnEnable = true,
                    BtnVisibility = Visibility.Visible
                },
                  new ButtonState
                {
                      BtnKey = _btnKeys[4],
                    BtnEnable = true,
                    BtnVisibility = Visibility.Visible
                }
            };

            // For a ForbiddenDisplay task every button is hidden; SetAllowGroupVisible repeats
            // this at the end.
            if (_teachTaskInfo != null && _teachTaskInfo.TeachTaskShowType == TeachTaskShowType.ForbiddenDisplay)
            {
                foreach (var buttonState in BtnStats)
                {
                    buttonState.BtnVisibility = Visibility.Collapsed;
                }
            }

            //关闭级联评价按钮开关
            if (ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings[ModuleKey.A_Topic].FunctionSettings[FunctionKey.MutualEvaluation].IsLoad == false)
            {
                BtnStats.First(state => state.BtnKey == _btnKeys[0]).BtnVisibility = Visibility.Collapsed;
            }

            // Both branches disable the PublishVote entry, so it ends disabled in every
            // environment.
            foreach (var buttonState in BtnStats)
            {
                if (buttonState.BtnKey == _btnKeys[2])
                {
                    if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.PreIntegrated)
                    {
                        buttonState.BtnEnable = false;
                    }
                    else
                    {
                        buttonState.BtnEnable = false;
                    }
                }
            }
            //发布状态
            var pc = _teachChildTask.TeachTaskPublishClasses.FirstOrDefault(cls => cls.ClassId == _classId);
            // The class's publish record supplies both toggle states. A PublishStatus of "4" or
            // "9" disables every button except PublishVote and Close.
            if (pc != null)
            {
                IsAllowEvalCheck = pc.IsAllowEval;
                IsAllowGroupEval = pc.IsAllowGroupEval_bool;
                if (pc.PublishStatus == "4" || pc.PublishStatus == "9")
                {
                    foreach (var buttonState in BtnStats)
                    {
                        if (buttonState.BtnKey != _btnKeys[2] && buttonState.BtnKey != _btnKeys[4])
                        {
                            buttonState.BtnEnable = false;     //结束 不可点击
                        }
                    }
                }
            }
            // In StudentAddOn mode only Close stays enabled, whatever the publish status.
            if (ContextService.AddInDataCtx.TeachModel == TeachModel.StudentAddOn)
            {
                foreach (var buttonState in BtnStats)
                {
                    if (buttonState.BtnKey != _btnKeys[4])
                    {
                        buttonState.BtnEnable = false;     //结束 不可点击
                    }
                }
            }

            // Runs last, so its visibility rule for the group evaluation button overrides the
            // defaults set above.
            SetAllowGroupVisible();

        }

        /// <summary>
        /// Public so the group evaluation button's visibility can be recomputed later. It needs
        /// BtnStats to be built and _teachChildTask to be set.
        /// </summary>
        public void SetAllowGroupVisible()
        {
            if (_teachTaskInfo!=null && _teachTaskInfo.TeachTaskShowType == TeachTaskShowType.ForbiddenDisplay)
            {
                foreach (var buttonState in BtnStats)
                {
                  buttonState.BtnVisibility=Visibility.Collapsed;
                }
              
            }
            else
            {
                var pc = _teachChildTask.TeachTaskPublishClasses.FirstOrDefault(cls => cls.ClassId == _classId);
                // The group evaluation button is shown only when the class's record has IsGroup
                // equal to "1". When the record is missing or has any other value, the button is
                // hidden.
                if (pc != null && "1" == pc.IsGroup)
                {
                    foreach (var buttonState in BtnStats)
                    {
                        if (buttonState.BtnKey == _btnKeys[1])
                        {
                            if (_teachTaskInfo!=null && _teachTaskInfo.TeachTaskShowType == TeachTaskShowType.ForbiddenDisplay)
                            {
                                buttonState.BtnVisibility = Visibility.Collapsed;
                            }
                            else
                            {
                                buttonState.BtnVisibility = Visibility.Visible;
                            }
                            
                        }
                    }
                }
                else
                {
                    foreach (var buttonState in BtnStats)
                    {
                        if (buttonState.BtnKey == _btnKeys[1])
                        {
                            buttonState.BtnVisibility = Visibility.Collapsed;
                        }
                    }
                }
            }
 

        }

        /// <summary>
        /// 允许级联查看命令具体操作
        /// </summary>
        private void AllowEvalCommandExecute()
        {
            // Asks the server to invert the cascade-check permission: if IsAllowEval is true it
            // sends "0", otherwise "1". The publish record's flag flips only when the callback
            // reports success; a failed request leaves it unchanged.
            var pc = _teachChildTask.TeachTaskPublishClasses.FirstOrDefault(cls => cls.ClassId == _classId);
            if (pc == null)
            {
                return;
            }

            var req = new ModifyTaskAuthorityReq
            {
                publishId = pc.PublishId,
                classId = pc.ClassId,
                type = EnumUtils.EnumToString(AuthorityType.Check),
                isAllow = pc.IsAllowEval ? "0" : "1"
            };

            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ModifyTaskAuthorityReq, ModifyTaskAuthorityResp>().GetJsonData(req,
                (b, resp, arg3) =>
                {
                    if (b == false)
                    {
                        return;
                    }
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OperationSuccess"), true);
                    pc.IsAllowEval = !pc.IsAllowEval;
                }, true);
        }

        /// <summary>
        /// 允许小组评价命令执行
        /// </summary>
        private void EachViewCommandExecute()
        {
            // Same pattern for group evaluation, with type GroupCompare. On success the string
            // IsAllowGroupEval is set to the same "0" or "1" that was sent, e.g. a true
            // IsAllowGroupEval_bool sends "0" and stores "0".
            var pc = _teachChildTask.TeachTaskPublishClasses.FirstOrDefault(cls => cls.ClassId == _classId);
            if (pc == null)
            {
                return;
            }
            var req = new ModifyTaskAuthorityReq
            {
                publishId = pc.PublishId,
                classId = pc.ClassId,
                isAllow = pc.IsAllowGroupEval_bool ? "0" : "1",
                type = EnumUtils.EnumToString(AuthorityType.GroupCompare),
            };

            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ModifyTaskAuthorityReq, ModifyTaskAuthorityResp>().GetJsonData(req,
                (b, resp, arg3) =>
                {
                    if (b == false)
                    {
                        return;
                    }
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OperationSuccess"), true);
                    pc.IsAllowGroupEval = pc.IsAllowGroupEval_bool ? "0" : "1";
                }, true);
        }

       





        /// <summary>
        /// 发布投票命令执行
        /// </summary>
        private void PublishVoteCommandExecute()
        {
            // Does nothing until a ranking view model exists. The suggestion list arrives
            // asynchronously through the callback. The ranking response and that list are then
            // passed, in that order, as the media parameters.
            if (RankViewModel == null)
            {
                return;
            }
            ResultListViewModel.GetTopicSuggestListForVote(suggestList =>
            {
                object[] param = { RankViewModel.RankListResp, suggestList };
                var rType = new ResourceMetaType
                {
                    TypeHot = HotType.RollCall,
                    ShowType = ResourceShowType.RollCall_Card,
                    UageEnvironment = ResourceEnvironment.InClassroom
                };
                CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>().LoadMedia(rType, param);
            });
        }

        /// <summary>
        /// 发布投票命令是否可用
        /// </summary>
        private bool PublishVoteCanExecute()
        {
            // Enabled only when the add-in runs in the classroom environment in Master teach
            // model.
            return ContextService.AddInDataCtx.Environment == ResourceEnvironment.InClassroom && ContextService.AddInDataCtx.TeachModel == TeachModel.Master;
        }

        /// <summary>
        /// 结束课题命令执行
        /// </summary>
        private void TopicEndCommandExecute()
        {
            // Sends a SetSubTaskProperty request with type "3" and isAllow "0" for this class's
            // sub course task. Nothing changes locally unless the request succeeds.
            var pc = _teachChildTask.TeachTaskPublishClasses.FirstOrDefault(cls => cls.ClassId == _classId);
            if (pc == null)
            {
                return;
            }
            var req = new SetSubTaskPropertyReq
            {
                subCourseTaskId = pc.SubCourseTaskId,
                classId = pc.ClassId,
                isAllow = "0",
                type = "3"
            };

            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SetSubTaskPropertyReq, SetSubTaskPropertyResp>().GetJsonData(req,
                (b, resp, arg3) =>
                {
                    if (b == false)
                    {
                        return;
                    }
                    // After success the EndTopic button is disabled before the message appears.
                    // Colleagues then receive the child task with MSG_TASKENDED.
                    BtnStats.First(state => state.BtnKey == _btnKeys[3]).BtnEnable = false;
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OperationSuccess"), true);

                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(TeachTaskMsg.MSG_TASKENDED, _teachChildTask);
                }, true);
        }

        /// <summary>
        /// 关闭界面
        /// </summary>
        private void CloseCommandExecute(FrameworkElement sender)
        {
            // The sender argument is ignored; closing is delegated to the task info, and nothing
            // happens when InitData received a null task.
            if(_teachTaskInfo != null)
                _teachTaskInfo.Close();
        }

        #endregion

        /// <summary>
        /// Observable state for one button, matched by BtnKey. Each setter raises PropertyChanged
        /// even when the value is unchanged.
        /// </summary>
        public class ButtonState : ViewModelBase
        {
            private string _btnKey;

            public string BtnKey
            {
                get { return _btnKey; }
                set
                {
                    _btnKey = value;
                    this.RaisePropertyChanged("BtnKey");
                }
            }
            private Visibility _btnVisibility;

            public Visibility BtnVisibility
            {
                get { return _btnVisibility; }
                set
                {
                    _btnVisibility = value;
                    this.RaisePropertyChanged("BtnVisibility");
                }
            }

            private bool _btnEnable;

            public bool BtnEnable
            {
                get { return _btnEnable; }
                set
                {
                    _btnEnable = value;
                    this.RaisePropertyChanged("BtnEnable");
                }
            }
        }
    }
}
