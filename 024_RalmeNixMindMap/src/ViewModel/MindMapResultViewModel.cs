/*
 * Shows one class's results for a pushed mind-map task and lets the teacher manage it. The caller
 * sets the task, the child task and the class id, then calls Loaded. Loaded registers refresh
 * messages, builds the requirement view, loads the class's publish record and editor, and starts a
 * refresh timer. On each tick the timer refreshes the answer list through the editor, recounts
 * submitted and unsubmitted students on the UI thread, and broadcasts the new list. Long
 * operations such as packaging and merging stop the timer and restart it from their completion
 * callbacks. Dispose unregisters the messages and releases the views, the timer and the editor.
 */
using AddinService.Enum;
using RalmeNix.UIResources.Enums;
using RalmeNix.JsonModel.MindMap.getMindMapDetail;
using RalmeNix.JsonModel.MindMap.getPushMindMapResultList;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Collections.Generic;
using System.Text;
using System.Timers;
using System.Windows.Threading;
using RalmeNix.CommonUIControl.StudentSelector;
using RalmeNix.JsonModel.MindMap.monitorPushMindMap;
using RalmeNix.MindMap.ResourceConvert;
using RalmeNix.MindMap.Service;
using RalmeNix.MindMap.Utils;
using RalmeNix.UIResources.Controls;
using System.Collections.ObjectModel;
using RalmeNix.LaunchMVVM.Utils;

using RalmeNix.Core;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Task.SetSubTaskProperty;
using AddinService;
using RalmeNix.MindMap.View;
using RalmeNix.GlobalLanguage;
using AddinService.Model.TeachTask;
using AddinService.Interface.TeachCenter;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using AddinService.Enum.TeachTask;
using AddinService.Interface.TeachTaskPlayer;
using AddinService.Model.Resource;
using AddinService.Interface.TeachTask;
using AddinService.Interface.TeachTaskPlayer.Service;
using AddinService.Message;
using MelroRex.LaunchUtils;
using AddinService.Enum.ResourcePlayer;
using NetOffice.OfficeApi;
using AddinService.Model.SystemConfig;
namespace RalmeNix.MindMap.ViewModel
{
    /// <summary>
    /// 思维导图任务选择界面逻辑
    /// </summary>
    public class MindMapResultViewModel : ViewModelBase
    {
        #region 变量声明区域

        /// <summary>
        /// Chooses which publish class is loaded in LoadStudentAnswerData; set through SetClassId
        /// before Loaded.
        /// </summary>
        private string _classId;
        private TeachTaskInfo _teachTaskInfo;
        private TeachChildTaskInfo _teachChildTask;

        /// <summary>
        /// Local service used to fetch the mind-map detail and to poll submission counts on each
        /// timer tick.
        /// </summary>
        private readonly MindMapLocalService _service = new MindMapLocalService();

        /// <summary>
        /// 编辑器
        /// </summary>
        private MindMapEditorViewModel _editorViewModel;

        /// <summary>
        /// 作品状态
        /// </summary>
        private MindMapStatus _status = MindMapStatus.Submitted;

        #region 刷新
        //结果定时器
        private Timer _refreshTimer;
        //推送思维导图详情
        private GetMindMapDetailResp _detailResp;

        #endregion

        /// <summary>
        /// Result comparison view; AnswerRatioCommand_Execute builds a new one on each run.
        /// </summary>
        private MindMapPushResultView _pushResultView;
        //成果列表
        private GetPushMindMapResultListResp _resultListResp;

        /// <summary>
        /// 要求视图
        /// </summary>
        private UserControl _taskRequireView;

        #endregion

        #region 属性区域

        /// <summary>
        /// 是否是教师模式
        /// </summary>
        public bool IsTeacherMode { get; set; }

        /// <summary>
        /// 推送ID
        /// </summary>
        public string PushId { get; set; }

        /// <summary>
        /// 要求视图
        /// </summary>
        public UserControl TaskRequireView
        {
            get { return _taskRequireView; }
            set
            {
                _taskRequireView = value;
                RaisePropertyChanged("TaskRequireView");
            }
        }


        /// <summary>
        /// 作品状态
        /// </summary>
        public MindMapStatus Status
        {
            get { return _status; }
            set
            {
                _status = value;
                RaisePropertyChanged("Status");
            }
        }

        private bool _allowResubmit;

        /// <summary>
        /// 是否允许重复提交
        /// </summary>
        public bool AllowResubmit
        {
            get { return _allowResubmit; }
            set
            {
                _allowResubmit = value;
                RaisePropertyChanged("AllowResubmit");
            }
        }

        private string _className;

        /// <summary>
        /// 班级名称
        /// </summary>
        public string ClassName
        {
            get { return _className; }
            set
            {
                _className = value;
                RaisePropertyChanged("ClassName");
            }
        }

        private object _mmCtrl;

        /// <summary>
        /// 私有变量mmCtrl
        /// </summary>
        public object MmCtrl
        {
            get { return _mmCtrl; }
            set
            {
                _mmCtrl = value;
                RaisePropertyChanged("MmCtrl");
            }
        }

        private System.Windows.Visibility _comparisonAnswersVisiable;

        /// <summary>
        /// 与优秀答案进行对照按钮是否可见
        /// </summary>
        public System.Windows.Visibility ComparisonAnswersVisiable
        {
            get { return _comparisonAnswersVisiable; }
            set
            {
                _comparisonAnswersVisiable = value;
                RaisePropertyChanged("ComparisonAnswersVisiable");
            }
        }

        private int _answeredNum;
        /// <summary>
        /// 已提交数
        /// </summary>
        public int AnsweredNum
        {
            get { return _answeredNum; }
            set
            {
                _answeredNum = value;
                RaisePropertyChanged("AnsweredNum");
            }
        }


        private int _unAnsweredNum;
        /// <summary>
        /// 未提交数
        /// </summary>
        public int UnAnsweredNum
        {
            get { return _unAnsweredNum; }
            set
            {
                _unAnsweredNum = value;
                RaisePropertyChanged("UnAnsweredNum");
            }
        }

        private ObservableCollection<groupInfo> _unsubmitStudentList;
        /// <summary>
        /// 未提交学生名单列表
        /// </summary>
        public ObservableCollection<groupInfo> UnsubmitStudentList
        {
            // Created lazily and then reused, so views bound to this collection see each rebuild
            // that RefreshAnswerCount makes with Clear and Add.
            get { return _unsubmitStudentList ?? (_unsubmitStudentList = new ObservableCollection<groupInfo>()); }
            set
            {
                _unsubmitStudentList = value;
                RaisePropertyChanged("UnsubmitStudentList");
            }
        }

        private bool _isRequireView=false;

        /// <summary>
        /// 是否教材要求界面
        /// </summary>
        public bool IsRequireView
        {
            get { return _isRequireView; }
            set
            {
                _isRequireView = value;
                RaisePropertyChanged("IsRequireView");
            }
        }

        /// <summary>
        /// 重复提交是否可见
        /// </summary>
        public System.Windows.Visibility Resubmitvisible
        {
            get
            {
                // Read from the system configuration on every get; no change notification is
                // raised, so bindings pick up a new setting only when they read the property
                // again.
                if (!ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings[ModuleKey.A_MindMap].FunctionSettings[FunctionKey.ReSubmit].IsLoad)
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }

            }
        }

        private System.Windows.Visibility _endTimeVisibility;

        /// <summary>
        /// 截止时间可见性
        /// </summary>
        public System.Windows.Visibility EndTimeVisibility
        {
            get { return _endTimeVisibility; }
            set
            {
                _endTimeVisibility = value;
                RaisePropertyChanged("EndTimeVisibility");
            }
        }


        /// <summary>
        /// 截止时间提示语
        /// </summary>
        private string _endTimeTip;

        public string EndTimeTip
        {
            get { return _endTimeTip; }
            set
            {
                _endTimeTip = value;
                RaisePropertyChanged("EndTimeTip");
            }
        }

        /// <summary>
        /// 是否显示按钮区域
        /// </summary>
        public bool _isOperatorVisiable;

        /// <summary>
        /// 是否显示按钮区域
        /// </summary>
        public bool IsOperatorVisiable
        {
            get { return _isOperatorVisiable; }
            set
            {
                _isOperatorVisiable = value;
                RaisePropertyChanged("IsOperatorVisiable");
            }
        }

        private bool _isMergeAll = false;
        /// <summary>
        /// 是否全部合并
        /// </summary>
        public bool IsMergeAll
        {
            get { return _isMergeAll; }
            set
            {
                _isMergeAll = value;
                RaisePropertyChanged("IsMergeAll");
            }
        }


        #endregion

        #region 命令区域
        /// <summary>
        /// 是否允许重复提交
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool ReSubmitCommand_canExecute(object obj)
        {
            // In presentation mode the toggle is disabled whatever the editor state.
            if (ContextService.AddInDataCtx.TeachModel == TeachModel.Present)
            {
                return false;
            }

            // Needs a loaded editor whose subject is not being modified and a task still in
            // Submitted state; after FinishPushMindMap sets EndText, this turns false.
            return _editorViewModel != null && _editorViewModel.MapEditor != null &&
                   !_editorViewModel.MapEditor.IsModifySubject &&
                   Status == MindMapStatus.Submitted;
        }
        /// <summary>
        /// 允许重复提交执行事件
        /// </summary>
        /// <param name="status"></param>
        private void ReSubmitCommand_Execute(object status)
        {
            // The command parameter must be a boxed bool; any other value makes this unboxing
            // throw.
            ChangeRepeatAnswerStatus(_editorViewModel.ClassId, (bool)status);
        }

        private RelayCommand<object> _reSubmitCommand;
        public ICommand ReSubmitCommand
        {
            get
            {
                return _reSubmitCommand ??
                      (_reSubmitCommand = new RelayCommand<object>(ReSubmitCommand_Execute, ReSubmitCommand_canExecute));
            }
        }

        /// <summary>
        /// 导出作品
        /// </summary>
        /// <returns></returns>
        private bool ExportAchievementCommand_canExecute()
        {
            // Export is blocked in presentation mode, while the requirement view is shown, and
            // until LoadStudentAnswerData has created the editor.
            if (ContextService.AddInDataCtx.TeachModel == TeachModel.Present)
            {
                return false;
            }
            if (this.IsRequireView)
            {
                return false;
            }
            return this._editorViewModel != null && _editorViewModel.MapEditor != null;
        }

        /// <summary>
        /// 导出作品
        /// </summary>
        private void ExportAchievementCommand_Execute()
        {
            // Default name is the child task title, a dash and a twelve-digit local timestamp down
            // to the minute, for example "Title-" followed by year, month, day, hour and minute.
            string filename = _teachChildTask.Title + "-" + DateTime.Now.ToString("yyyyMMddHHmm") + ".jpg";

            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();

            saveFileDialog.Filter = "achievement files   (*.jpg)|*.jpg";   //设置文件扩展名
            saveFileDialog.FilterIndex = 2;   //设置默认文件类型显示顺序
            saveFileDialog.FileName = filename; //设置默认文件

            System.Windows.Forms.DialogResult dialogResult = saveFileDialog.ShowDialog();

            if (System.Windows.Forms.DialogResult.OK == dialogResult)
            {
                // The editor writes the image to this path and returns false on failure, which
                // selects the error dialog below.
                string filePath = saveFileDialog.FileName;//得到文件保存绝对路径
                if (_editorViewModel.ExportAchievement(filePath))
                {
                    MsgBoxService.ShowPopupTopCenterMsg(LanguageFactory.GetStringByKey("MindMap_ExportAchievementSuccess"));
                }
                else
                {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("MindMap_ExportAchievementFailed"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.OK);
                }

            }
        }

        private RelayCommand _exportAchievementCommand;
        public ICommand ExportAchievementCommand
        {
            get { return _exportAchievementCommand ?? (_exportAchievementCommand = new RelayCommand(ExportAchievementCommand_Execute, ExportAchievementCommand_canExecute)); }
        }

        /// <summary>
        /// 上传到作品库
        /// </summary>
        /// <returns></returns>
        private bool UpLoadToWorksLibraryCommand_canExecute()
        {
            if (ContextService.AddInDataCtx.TeachModel == TeachModel.Present)
            {
                return false;
            }
            if (this.IsRequireView)
            {
                return false;
            }
            return this._editorViewModel != null && _editorViewModel.MapEditor != null;
        }

        /// <summary>
        /// 上传到作品库
        /// </summary>
        private void UpLoadToWorksLibraryCommand_Execute()
        {
            // Polling is paused while the map is packaged; UploadView_CloseEvent restarts it in
            // the student popup path.
            StopRefreshTimer();
            _editorViewModel.GetPackageUrl(PackComplete);
        }

        /// <summary>
        /// Packaging callback: on success the editor's change flag is cleared and the upload view
        /// opens with the zip path, its MD5 and the task title; on failure only an error dialog
        /// appears.
        /// </summary>
        private void PackComplete(bool result, string zipPath, string md5Code, string errorMessage)
        {
            if (result)
            {
                _editorViewModel.MapEditor.IsChanged = false;
                UpLoadToWorksLibraryView upLoadView = new UpLoadToWorksLibraryView(zipPath, md5Code, this._teachChildTask.Title);
                // Student clients get a fixed 540 by 500 popup; other environments hand the view
                // to the teach center service instead.
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Student)
                {
                    Window ownWindow = null;
                    if (OwnWindowService != null)
                    {
                        ownWindow = OwnWindowService.GetOwnWindow();
                    }
                    upLoadView.Height = 500;
                    upLoadView.Width = 540;

                    // Only this branch subscribes to CloseEvent, so only here does closing the
                    // upload view restart the refresh timer.
                    upLoadView.CloseEvent += UploadView_CloseEvent;
                    AiPopupWin.Show(ownWindow, upLoadView, LanguageFactory.GetStringByKey("MindMap_UploadToLib"), ModelStatus.Idle, true, false, false, false, false, true, true);
                }
                else
                {
                    //用沉浸式框架打开
                    var _iTeachCenterService = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
                    _iTeachCenterService.LoadMedia(upLoadView);
                }

            }
            else
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("MindMap_CompressedFailed"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.OK);
            }
        }

        /// <summary>
        /// 上传相应关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        bool UploadView_CloseEvent(object sender)
        {
            // Restarts polling before closing the popup; returning true lets the view's close go
            // ahead.
            StartRefreshTimer();
            AiPopupWin.Close();
            return true;
        }


        private RelayCommand _upLoadToWorksLibraryCommand;

        public ICommand UpLoadToWorksLibraryCommand
        {
            get { return _upLoadToWorksLibraryCommand ?? (_upLoadToWorksLibraryCommand = new RelayCommand(UpLoadToWorksLibraryCommand_Execute, UpLoadToWorksLibraryCommand_canExecute)); }
        }

        /// <summary>
        /// 提交后重新发布作品
        /// </summary>
        /// <returns></returns>
        private bool PublishNewTaskCommand_canExecute()
        {
            // Republishing is a teacher action: it is disabled in presentation mode, in the
            // student environment, in answer mode and in the requirement view.
            if (ContextService.AddInDataCtx.TeachModel == TeachModel.Present ||
                ContextService.AddInDataCtx.Environment == ResourceEnvironment.Student ||
                ContextService.AddInDataCtx.IsAnweModel || this.IsRequireView)
            {
                return false;
            }
            return this._editorViewModel != null && _editorViewModel.MapEditor != null;
        }

        /// <summary>
        /// 提交后重新发布作品
        /// </summary>
        private void PublishNewTaskCommand_Execute()
        {
            // Forces the editor's change flag on before the push, whatever the user has edited.
            if (!_editorViewModel.MapEditor.IsChanged)
            {
                _editorViewModel.MapEditor.IsChanged = true;
            }
            // Polling stops for the push; AfterPublished then disposes this view model and closes
            // the task instead of restarting it.
            StopRefreshTimer();
            _editorViewModel.AfterPublished = AfterPublished;
            // Republishes the same map by its id and title.
            var resourceInfo = new ResourceInfo() { Id = _editorViewModel.MindMapId, Title = _editorViewModel.MindMapTitle };
            _editorViewModel.Push(resourceInfo, true);
        }

        private RelayCommand _publishNewTaskCommand;
        public ICommand PublishNewTaskCommand
        {
            get { return _publishNewTaskCommand ?? (_publishNewTaskCommand = new RelayCommand(PublishNewTaskCommand_Execute, PublishNewTaskCommand_canExecute)); }
        }


        /// <summary>
        /// 全部合并
        /// </summary>
        /// <returns></returns>
        private bool MergeAllCommand_canExecute()
        {
            if (ContextService.AddInDataCtx.TeachModel == TeachModel.Present)
            {
                return false;
            }
            if (this.IsRequireView)
            {
                return false;
            }
            return this._editorViewModel != null && _editorViewModel.MapEditor != null;

        }


        /// <summary>
        /// 全部合并
        /// </summary>
        private void MergeAllCommand_Execute()
        {
            // Works as a toggle. When merged, the merge is cancelled at once and the timer is left
            // as it is. Otherwise polling stops and the editor merges asynchronously, calling
            // MergeAllComplete when done.
            if (_isMergeAll)
            {
                if (_editorViewModel != null)
                {
                    _editorViewModel.CancelMergeAll();
                    IsMergeAll = false;
                }
            }
            else
            {
                StopRefreshTimer();
                if (_editorViewModel != null)
                {
                    _editorViewModel.MergeAll(MergeAllComplete);
                }
            }

        }

        /// <summary>
        /// 合并所有完成
        /// </summary>
        private void MergeAllComplete()
        {
            // Sets the merged flag only once the merge has finished, then resumes polling.
            IsMergeAll = true;
            StartRefreshTimer();
        }


        private RelayCommand _mergeAllCommand;
        public ICommand MergeAllCommand
        {
            get { return _mergeAllCommand ?? (_mergeAllCommand = new RelayCommand(MergeAllCommand_Execute, MergeAllCommand_canExecute)); }
        }


        /// <summary>
        /// 结束教师任务
        /// </summary>
        /// <returns></returns>
        private bool FinishTaskCommand_canExecute()
        {
            if (ContextService.AddInDataCtx.TeachModel == TeachModel.Present)
            {
                return false;
            }
            // Once the task has ended the button is disabled, so the ended branch in the execute
            // method is reached only if the command runs without this check.
            if (Status == MindMapStatus.EndText)
            {
                //已结束
                return false;
            }
            return true;
        }

        /// <summary>
        /// 结束教师任务
        /// </summary>
        private void FinishTaskCommand_Execute()
        {
            // An already-ended task just shows the success message again and sends no second end
            // request.
            if (Status == MindMapStatus.EndText)
            {
                DispatcherUtils.Invoke(() => //回调需要设置会主线程
                {
                    MsgBoxService.ShowPopupMsg(RalmeNix.MindMap.Language.LanguageFactory.LanguageKeys.MindMap_EndSuccess, true);
                });
            }
            else
            {
                FinishPushMindMap();
            }

        }

        private RelayCommand _finishTaskCommand;
        public ICommand FinishTaskCommand
        {
            get { return _finishTaskCommand ?? (_finishTaskCommand = new RelayCommand(FinishTaskCommand_Execute, FinishTaskCommand_canExecute)); }
        }



        /// <summary>
        /// 执行关闭命令
        /// </summary>
        private void CloseCommand_Execute()
        {
            if (_teachTaskInfo != null)
            {
                _teachTaskInfo.Close();
            }
        }

        private RelayCommand _closeCommand;
        /// <summary>
        /// 关闭命令
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                return _closeCommand ??
                      (_closeCommand = new RelayCommand(CloseCommand_Execute));
            }
        }

        /// <summary>
        /// 对照答案
        /// </summary>
        /// <returns></returns>
        private bool AnswerRatioCommand_canExecute()
        {
            if (ContextService.AddInDataCtx.TeachModel == TeachModel.Present)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 对照答案
        /// </summary>
        private void AnswerRatioCommand_Execute()
        {
           // AnsweredNum comes from the last timer refresh; with zero or one submission the
           // comparison is refused.
           if (AnsweredNum < 2)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("MindMap_Need2StudentAnswer"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Yes);
                return;
            }
            _pushResultView = null;
            // Screenshot display mode is passed on so the comparison view matches how the task is
            // shown.
            bool isScreenshot = _teachTaskInfo.TeachTaskShowType == TeachTaskShowType.Screenshot;
            // Built from the cached detail and the result list of the last tick; before the first
            // tick _resultListResp is still null.
            MindMapPushResultViewModel answerRatioViewModel = new MindMapPushResultViewModel(_detailResp, PushId, null, true, false, _resultListResp, isScreenshot);

            //解决刷新结果定时器与 学生提交数 剩余时间定时器互斥问题
            if (_editorViewModel != null)
            {
                // With KeepRefresh set, the next StopRefreshTimer call only clears this flag and
                // leaves the timer running, so one stop request is absorbed while the comparison
                // is open.
                _editorViewModel.KeepRefresh = true;
            }


            _pushResultView = new MindMapPushResultView() { DataContext = answerRatioViewModel };
            _pushResultView.DataContext = answerRatioViewModel;
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Student)
            {
                Window ownWindow = null;
                if (OwnWindowService != null)
                {
                    ownWindow = OwnWindowService.GetOwnWindow();
                }
                AiPopupWin.Show(ownWindow, _pushResultView, LanguageFactory.GetStringByKey("GlobalLanguage_ViewAnswerInfo"), ModelStatus.Idle, true, false, false, false, false, true, true);
            }
            else
            {
                //用沉浸式框架打开
                var _iTeachCenterService = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
                _iTeachCenterService.LoadMedia(_pushResultView);
            }
        }

        private RelayCommand _answerRatioCommand;
        /// <summary>
        /// 对照答案
        /// </summary>
        public ICommand AnswerRatioCommand
        {
            get
            {
                return _answerRatioCommand ??
                      (_answerRatioCommand = new RelayCommand(AnswerRatioCommand_Execute,
                      AnswerRatioCommand_canExecute));
            }

        }
        /// <summary>
        /// 未提交展开执行事件
        /// </summary>
        private void ShowUnSubmitCommand_Execute()
        {
            // The popup shares the live UnsubmitStudentList collection, so later timer ticks
            // update the list while it is open.
            Window ownWindow = OwnWindowService.GetOwnWindow();
            var studentListView = new UnsubmitStudentList() { DataContext = UnsubmitStudentList };
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Student)
            {
                AiPopupWin.Show(ownWindow, studentListView, new Thickness(0), LanguageFactory.GetStringByKey("GlobalLanguage_OutAnswerStudents"), ModelStatus.Idle, true, false, false, false);
            }
            else
            {
                //用沉浸式框架打开
                var _iTeachCenterService = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
                // Non-student environments open the list in the teach center in intensive mode,
                // titled with the same localized string.
                _iTeachCenterService.LoadMedia(studentListView, null, ResourceJoint.Intensive, LanguageFactory.GetStringByKey("GlobalLanguage_OutAnswerStudents"));
            }
        }

        private RelayCommand _showUnSubmitCommand;
        public ICommand ShowUnSubmitCommand
        {
            get
            {
                return _showUnSubmitCommand ??
                      (_showUnSubmitCommand = new RelayCommand(ShowUnSubmitCommand_Execute));
            }

        }


        #endregion

        #region 逻辑处理区域

        /// <summary>
        /// 注册消息事件
        /// </summary>
        private void RegisterMsg()
        {
            // Each handler is unregistered before it is registered, so a second Loaded call does
            // not attach duplicate handlers for this instance.
            Messanger msger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();

            msger.UnRegister(MindMapMsg.MSG_STARTREFRESHANSWERRESULT, this); //发布成功后，再次刷新成果窗口时需要调用此消息
            msger.Register(MindMapMsg.MSG_STARTREFRESHANSWERRESULT, () =>
            {
                //启动刷新
                this.StartRefreshTimer();
            }, this);

            msger.UnRegister(MindMapMsg.MSG_STOPREFRESHANSWERRESULT, this); //编辑窗口关闭后需要停止刷新
            // Other parts of the add-in can pause polling through this message, for example after
            // the editor window closes.
            msger.Register(MindMapMsg.MSG_STOPREFRESHANSWERRESULT, () =>
            {
                //关闭刷新
                StopRefreshTimer();
            }, this);

        }

        /// <summary>
        /// 注销消息事件
        /// </summary>
        private void UnRegisterMsg()
        {
            // Removes only this instance's handlers for the two refresh messages.
            Messanger msger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            msger.UnRegister(MindMapMsg.MSG_STARTREFRESHANSWERRESULT, this);
            msger.UnRegister(MindMapMsg.MSG_STOPREFRESHANSWERRESULT, this);
        }

        /// <summary>
        /// 初始化教学任务要求视图
        /// </summary>
        private void InitTaskRequireView()
        {
            // Each missing piece ends the method quietly and leaves TaskRequireView as it was, so
            // the requirement area can stay empty.
            if (_teachTaskInfo == null || _teachChildTask == null)
                return;

            //获取任务播放器
            ITeachTaskPlayerServiceFactory teachTaskPlayerServiceFactory = CoreFactory.GetInstance().GetServiceFactory<ITeachTaskPlayerServiceFactory>();
            if (teachTaskPlayerServiceFactory == null)
                return;

            //获取任务视图工厂
            ITeachTaskViewService teachTaskViewFactory = teachTaskPlayerServiceFactory.GetTeachTaskViewService();
            if (teachTaskViewFactory == null)
                return;

            //获取任务要求视图
            ITeachChildTaskView taskView = teachTaskViewFactory.GetChildView(_teachChildTask.TeachTaskType, TeachTaskShowType.CompleteView, _teachTaskInfo.TeachTaskUsageEnvironment);
            if (taskView == null)
                return;

            // Configures the child view as an answer view for this class and task before it is
            // exposed.
            taskView.SetIsAnswerView(true);
            taskView.SetClassId(_classId);
            taskView.SetTeachTaskInfo(_teachTaskInfo);
            taskView.SetChildTaskInfo(_teachChildTask);

            // If the player returns a view that is not a UserControl, the cast yields null and
            // nothing is shown.
            TaskRequireView = taskView as System.Windows.Controls.UserControl;
        }

        /// <summary>
        /// 释放教学任务要求视图
        /// </summary>
        private void DisposeTaskRequireView()
        {
            if (TaskRequireView == null)
                return;

            // Only views that implement ITeachChildTaskView are disposed; any other control is
            // left set.
            ITeachChildTaskView taskView = TaskRequireView as ITeachChildTaskView;
            if (taskView == null)
                return;

            taskView.Dispose();
            TaskRequireView = null;
        }

        /// <summary>
        /// 作品发布后
        /// </summary>
        private void AfterPublished()
        {
            // Publishing completes on a callback thread, so disposal and closing run on the UI
            // thread, with this view model disposed before the task window closes.
            DispatcherUtils.Invoke(() =>
            {
                this.Dispose();
                _teachTaskInfo.Close();
            });//回调需要设置会主线程
        }

        #region 定时器

        /// <summary>
        /// 启动刷新定时器
        /// </summary>
        public void StartRefreshTimer()
        {
            // The timer is created once with a 3000 ms interval and Elapsed is attached only at
            // creation, so repeated starts never add handlers.
            if (_refreshTimer == null)
            {
                _refreshTimer = new Timer();
                _refreshTimer.Interval = 3000;
                _refreshTimer.Elapsed += _refreshTimer_Elapsed;
            }

            _refreshTimer.Enabled = true;
            _refreshTimer.Start();
        }


        /// <summary>
        /// 停止刷新定时器
        /// </summary>
        public void StopRefreshTimer()
        {
            // A pending KeepRefresh request takes up this one stop call; the following stop
            // actually halts the timer.
            if (_editorViewModel != null && _editorViewModel.KeepRefresh)
            {
                _editorViewModel.KeepRefresh = false;
            }
            else
            {
                if (_refreshTimer != null)
                {
                    _refreshTimer.Enabled = false;
                    _refreshTimer.Stop();
                }
            }
        }

        /// <summary>
        /// 销毁刷新定时器
        /// </summary>
        private void DisposeRefreshTimer()
        {
            // The Elapsed handler is detached and the timer closed only while it is enabled; a
            // stopped timer is just disposed.
            if (_refreshTimer != null)
            {
                if (_refreshTimer.Enabled)
                {
                    _refreshTimer.Enabled = false;
                    _refreshTimer.Stop();
                    _refreshTimer.Elapsed -= _refreshTimer_Elapsed;
                    _refreshTimer.Close();
                }
                _refreshTimer.Dispose();
            }
        }

        /// <summary>
        /// 定时器逻辑处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _refreshTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the refresh and the
            // bound count updates are sent to the UI thread.
            DispatcherUtils.Invoke(() =>
            {
                if (_editorViewModel != null)
                {
                    // Without an editor the previous result list is broadcast again, but the
                    // counts are still refreshed.
                    _resultListResp = _editorViewModel.RefreshAnswerResult(false);
                }
                RefreshAnswerCount();
                CoreFactory.GetInstance().GetMessangerService().GetMessanger()
                    .NotifyColleagues(MindMapMsg.MSG_ANSWERRESULTREFRESH, _resultListResp);
            });
        }

        #endregion

        /// <summary>
        /// 改变重复答题的状态
        /// </summary>
        /// <param name="classId"></param>
        /// <param name="isAllow"></param>
        private void ChangeRepeatAnswerStatus(string classId, bool isAllow)
        {
            // Sends the class id, a fixed type code, "1" or "0" for the allow flag and the child
            // task id to the sub-task property service.
            string msg;
            SetSubTaskPropertyResp resp;
            var bll = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SetSubTaskPropertyReq, SetSubTaskPropertyResp>();
            SetSubTaskPropertyReq req = new SetSubTaskPropertyReq()
            {
                classId = classId,
                type = "1",
                isAllow = isAllow ? "1" : "0",
                subCourseTaskId = this._teachChildTask.TaskId
            };
            if (!bll.GetJsonData(req, out resp, out msg))
            {
                // On failure the bound flag is set back to the opposite of the request; for
                // example, a failed request to allow leaves AllowResubmit false.
                AllowResubmit = !isAllow;
                DispatcherUtils.Invoke(() =>
                {
                    MsgBoxService.ShowPopupMsg(msg, true);
                }); //回调需要设置会主线程
                return;
            }

            // On success only the editor's flag is updated here; this view model's AllowResubmit
            // keeps whatever value the caller bound to it.
            this._editorViewModel.AllowResubmit = isAllow;
            DispatcherUtils.Invoke(() =>
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OperationSuccess"), true);
            }); //回调需要设置会主线程
        }

        /// <summary>
        /// 结束推送 思维导图
        /// </summary>
        private void FinishPushMindMap()
        {
            // Same service as the resubmit toggle, with a different type code and the allow flag
            // fixed to "0".
            string msg;
            SetSubTaskPropertyResp resp;
            var bll = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SetSubTaskPropertyReq, SetSubTaskPropertyResp>();
            SetSubTaskPropertyReq req = new SetSubTaskPropertyReq()
            {
                classId = _classId,
                type = "3",
                isAllow = "0",
                subCourseTaskId = this._teachChildTask.TaskId
            };
            if (!bll.GetJsonData(req, out resp, out msg))
            {
                DispatcherUtils.Invoke(() =>
                {
                    MsgBoxService.ShowPopupMsg(msg, true);
                }); //回调需要设置会主线程
                return;
            }

            // The ended state is set on both this view model and the editor so both show the ended
            // task.
            Status = MindMapStatus.EndText;
            if (_editorViewModel != null && _editorViewModel.MapEditor != null)
                _editorViewModel.MapEditor.MindMapStatus = MindMapStatus.EndText;
            // Tells other parts of the add-in that this child task has ended.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger()
               .NotifyColleagues(TeachTaskMsg.MSG_TASKENDED, this._teachChildTask);
            DispatcherUtils.Invoke(() =>
            {
                MsgBoxService.ShowPopupMsg(RalmeNix.MindMap.Language.LanguageFactory.LanguageKeys.MindMap_EndSuccess, true);
            }); //回调需要设置会主线程
            // Forces WPF to query CanExecute again so buttons that depend on Status, such as
            // finish and resubmit, update at once.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// 把状态码转化为状态值
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        private MindMapStatus GetMindMapStatus(string status)
        {
            // Falls back to Recive for any code not listed; for example "3" gives Submitted, while
            // "1", null or an unknown code gives Recive.
            var status2 = MindMapStatus.Recive;
            switch (status)
            {
                case "0":
                    status2 = MindMapStatus.UnCreate;
                    break;
                case "2":
                    status2 = MindMapStatus.Recive;
                    break;
                case "3":
                    status2 = MindMapStatus.Submitted;
                    break;
                case "4":
                    status2 = MindMapStatus.EndText;
                    break;
            }
            return status2;
        }


        /// <summary>
        /// 加载学生作答数据
        /// </summary>
        private void LoadStudentAnswerData()
        {
            // Picks the publish entry for _classId. If none matches, nothing is loaded and
            // _editorViewModel stays null, which keeps the editor-dependent commands disabled.
            string contentId = _teachChildTask.ContentId;

            //往期成果
            TeachTaskPublishClass teachTaskPublishClass = _teachChildTask.TeachTaskPublishClasses.FirstOrDefault(pc => pc.ClassId == _classId);

            if (teachTaskPublishClass == null)
            {
                return;
            }
            var pushId = teachTaskPublishClass.PublishId;
            // Status is set before the detail and record requests, so it holds even when a later
            // step returns early.
            Status = GetMindMapStatus(teachTaskPublishClass.PublishStatus);

            GetMindMapDetailResp detailResp;
            if (!_service.GetMindMapDetail(contentId, out detailResp, true, true, pushId))
            {
                return;
            }

            //准备工作

            OutdatedCourseRecord recode;
            // Fails with a popup if the course record can't be loaded; the editor is then never
            // built.
            if (!GetOutdatedCorseRecord(pushId, out recode))
            {
                return;
            }

            _detailResp = detailResp;

            // From here on PushId holds the course record id from the server, which the refresh
            // and comparison calls use.
            PushId = recode.courseRecordId;

            MindMapEditorView answerRatioView = new MindMapEditorView();

            _editorViewModel = new MindMapEditorViewModel() { IsTaskRecordView = true };

            // In screenshot mode the editor runs as a recording view and its toolbar is hidden.
            _editorViewModel.IsRecode = (_teachTaskInfo.TeachTaskShowType == TeachTaskShowType.Screenshot);
            _editorViewModel.EditorToolbarVisibility = _editorViewModel.IsRecode ? Visibility.Collapsed : Visibility.Visible;

            ClassName = recode.className;

            _editorViewModel.ClassId = recode.classId;
            _editorViewModel.SetPushId(PushId);

            var resInfo = new MindMapDetailConverter().Convert(detailResp);
            resInfo.ResourceDetails = detailResp;
            // The course record is attached as reserved info on the resource so the editor can
            // reach it with the map detail.
            resInfo.AddInfo = new ResourceAddInfo() { Reserve = recode };//设置附加信息

            _editorViewModel.SetResourceInfo(resInfo);


            answerRatioView.SetViewModel(_editorViewModel);
            // MmCtrl holds the editor view that the results area shows.
            MmCtrl = answerRatioView;


            // Copied after SetResourceInfo so the toggle starts from the editor's loaded value.
            AllowResubmit = _editorViewModel.AllowResubmit;

            if (_teachTaskInfo == null)
            {
                EndTimeVisibility = Visibility.Collapsed;
                EndTimeTip = string.Empty;
            }
            else
            {
                // Tasks with no time limit hide the deadline; otherwise the tip is the localized
                // label followed by the end time as year-month-day hour:minute.
                if (_teachTaskInfo.IsActiveTimeNoLimit)
                {
                    EndTimeVisibility = Visibility.Collapsed;
                    EndTimeTip = string.Empty;
                }
                else
                {
                    EndTimeVisibility = Visibility.Visible;
                    EndTimeTip = LanguageFactory.GetStringByKey("GlobalLanguage_EndTime") + _teachTaskInfo.ActiveEndTime.ToString("yyyy-MM-dd HH:mm");
                }
            }
        }

        /// <summary>
        /// 获取作品
        /// </summary>
        /// <param name="pushId"></param>
        /// <param name="record"></param>
        /// <returns></returns>
        private bool GetOutdatedCorseRecord(string pushId, out OutdatedCourseRecord record)
        {
            // Stays null on every failure path, and false is returned with it.
            record = null;
            // Asks for the first page of up to 10 records for this id; only the first one is used.
            GetRecordOfTeachingActivityReq req = new GetRecordOfTeachingActivityReq()
            {
                courseRecordType = "4",
                courseRecordId = pushId,
                start = "1",
                count = "10"
            };

            GetRecordOfTeachingActivityResp resp;
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetRecordOfTeachingActivityReq, GetRecordOfTeachingActivityResp>().GetJsonData(req, out resp))
            {
                if (resp.courseRecordOfTeacherList.Count > 0)
                {
                    record = resp.courseRecordOfTeacherList[0];
                }
                else
                {
                    // A successful call with an empty list counts as a failure and shows the
                    // not-found message.
                    MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_PushDetailsNotFound, true);
                    return false;
                }
            }
            else
            {
                // The server message is shown only when the response carries one; otherwise the
                // failure is silent.
                if (resp.serverResult != null)
                    MsgBoxService.ShowPopupMsg(resp.serverResult.resultMessage, true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 刷新已提交数和未提交数
        /// </summary>
        private void RefreshAnswerCount()
        {
            // Any failed call or missing student data returns early and leaves the previous counts
            // and list untouched.
            MonitorPushMindMapResp resp;
            if (_service.MonitorPushMindMap(PushId, out resp))
            {
                if (resp == null)
                    return;

                if (resp.groupsListOfStu == null && resp.studentList == null)
                    return;

                List<Student> allStudents = new List<Student>();
                // The same collection is cleared and refilled so open views keep their binding.
                UnsubmitStudentList.Clear();

                // Grouped data wins over the flat list when both are present; each group keeps its
                // id and name with only its unsubmitted students.
                if (resp.groupsListOfStu != null)
                {
                    foreach (var group in resp.groupsListOfStu)
                    {
                        allStudents.AddRange(group.studentList);
                        var newGroup = new groupInfo();
                        newGroup.groupId = group.groupId;
                        newGroup.groupName = group.groupName;
                        // A student counts as unsubmitted only when isAnswer is "0", isPartIn is
                        // "1" and isReceive is "1".
                        newGroup.studentList = group.studentList.Where(s => s.isAnswer.Equals("0") && s.isPartIn.Equals("1") && s.isReceive.Equals("1")).ToList();
                        UnsubmitStudentList.Add(newGroup);
                    }
                }
                else if (resp.studentList != null)
                {
                    // A flat list becomes one group with an empty id and name.
                    allStudents = resp.studentList;
                    var newGroup = new groupInfo();
                    newGroup.groupId = "";
                    newGroup.groupName = "";
                    newGroup.studentList = allStudents.Where(s => s.isAnswer.Equals("0") && s.isPartIn.Equals("1") && s.isReceive.Equals("1")).ToList();
                    UnsubmitStudentList.Add(newGroup);
                }
                //已提交
                AnsweredNum = allStudents.Count(o => o.isAnswer.Equals("1"));

                //未提交
                UnAnsweredNum = allStudents.Count(o => o.isAnswer.Equals("0") && o.isPartIn.Equals("1") && o.isReceive.Equals("1"));


            }
        }
        #endregion

        #region 方法区域

        /// <summary>
        /// 设置教学任务
        /// </summary>
        /// <param name="teachTaskInfo"></param>
        public void SetTeachTaskInfo(TeachTaskInfo teachTaskInfo)
        {
            // Must be called before Loaded, which reads the task's display type and deadline.
            _teachTaskInfo = teachTaskInfo;
        }

        /// <summary>
        /// 设置教学子任务
        /// </summary>
        /// <param name="teachChildTaskInfo"></param>
        public void SetChildTaskInfo(TeachChildTaskInfo teachChildTaskInfo)
        {
            // Must be called before Loaded; the child task supplies the content id, publish
            // classes, title and task id.
            _teachChildTask = teachChildTaskInfo;
        }

        /// <summary>
        /// 加载视图逻辑
        /// </summary>
        public void Loaded()
        {
            // Setup order matters: handlers first, then the requirement view, then the answer
            // data, then polling.
            this.RegisterMsg();
            // Starting in the requirement view disables export, upload, merge and republish until
            // IsRequireView is set back to false.
            this.IsRequireView = true;
            ComparisonAnswersVisiable =  ContextService.AddInDataCtx.Environment == ResourceEnvironment.Student ? Visibility.Collapsed : Visibility.Visible; //是否学生客户端     

            // Screenshot display hides the button area, and with it the answer comparison button.
            IsOperatorVisiable = !(_teachTaskInfo.TeachTaskShowType == TeachTaskShowType.Screenshot);
            // Comparison is also hidden for a teacher in presentation mode.
            if (!IsOperatorVisiable || (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Teacher && ContextService.AddInDataCtx.TeachModel ==TeachModel.Present))
            {
                ComparisonAnswersVisiable = Visibility.Collapsed;
            }
            //加载学生作答数据
            InitTaskRequireView();
            LoadStudentAnswerData();
            
            // The timer starts even when loading returned early; ticks then use whatever PushId
            // was left.
            this.StartRefreshTimer(); //先统一启动刷新定时器
        }

        /// <summary>
        /// Must be called before Loaded; the id selects which publish class LoadStudentAnswerData
        /// loads.
        /// </summary>
        public void SetClassId(string classId)
        {
            this._classId = classId;
        }

        /// <summary>
        /// 释放资源方法
        /// </summary>
        public override void Dispose()
        {
            // Handlers are removed before the views and timer are released, so a late message
            // cannot restart a disposed timer.
            base.Dispose();
            UnRegisterMsg();
            DisposeTaskRequireView();
            DisposeRefreshTimer();//释放定时器

            //加这个编辑器释放是因为 这里当成果来展示，在退出界面时没有把编辑器释放掉
            if (_editorViewModel != null)
            {
                // The editor was created here to show results, so this view model releases it.
                _editorViewModel.Dispose();
            }
        }

        #endregion

    }
}
