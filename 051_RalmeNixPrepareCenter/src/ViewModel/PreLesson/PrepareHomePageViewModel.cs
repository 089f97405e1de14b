using RalmeNix.LaunchMVVM;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.MainItemsControl;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.LessonPackage.DeleteLessonPackageList;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.LessonPackage.GetNewCount;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Task.CommonModel;
using RalmeNix.JsonModel.Task.DeleteTask;
using RalmeNix.JsonModel.Task.GetTaskInfo;
using RalmeNix.JsonModel.Task.PublishTask;
using RalmeNix.JsonModel.Task.QueryTaskList;
using RalmeNix.JsonModel.Task.UpdateTaskView;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.PrepareCenter.Enums;
using RalmeNix.PrepareCenter.Models;
using RalmeNix.PrepareCenter.Utils;
using RalmeNix.PrepareCenter.View.PreLessonView;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace RalmeNix.PrepareCenter.ViewModel.PreLesson
{
    /// <summary>
    /// ItemOperate and AttachmentOperate are the entry points for buttons inside list items. They
    /// receive the clicked element and choose an action from its Tag or Uid, and its DataContext
    /// supplies the package or attachment to act on.
    /// </summary>
    public class PrepareHomePageViewModel : ViewModelBase, IListOperates
    {
        /// <summary>
        /// Set only by the unpublished-package check when the server reports a package id.
        /// OneKeyPublishCommandExec reads it, does nothing while it is null, and compares it with
        /// the current package id after a successful publish.
        /// </summary>
        public string UnPublishedPackageId;

        /// <summary>
        /// 是否首次加载
        /// </summary>
        private bool _isFirstLoad = true;

        /// <summary>
        /// Set to true just before a task-view update or task-info request and back to false at the
        /// start of its callback. Both CanExecute handlers return its negation, so the per-class
        /// show/hide and answer-detail buttons are disabled while one of those requests is pending.
        /// </summary>
        private bool _isLoading = false;

        /// <summary>
        /// 授课活动
        /// </summary>
        private readonly PrepareTeachViewModel _prepareTeachViewModel;

        /// <summary>
        /// 授课活动
        /// </summary>
        public PrepareTeachViewModel PrepareTeachViewModel
        {
            get { return _prepareTeachViewModel; }
            private set { }
        }

        private HomePageState _homePageState;

        private Visibility _hisLessonPackageVisible = Visibility.Collapsed;

        private Visibility _taskListVisible = Visibility.Collapsed;

        private Visibility _taskListLoadingVisibility = Visibility.Collapsed;

        private ObservableCollection<LocalLessonPackageModel> _sharedLessonPackages;

        private Visibility _lessonPackageLoadingVisibility = Visibility.Collapsed;

        private LocalLessonPackageModel _myLessonPackage;

        /// <summary>
        /// 课例数量
        /// </summary>
        private int _courseRecordTotalNum;

        private string _unPublishedTips;
        private Visibility _unPublishedTipsVisible = Visibility.Collapsed;

        private Visibility _LicenseVisible = Visibility.Collapsed;

        /// <summary>
        /// 课例记录
        /// </summary>
        private ObservableCollection<Task> _courseRecords;

        /// <summary>
        /// 创建课件包
        /// </summary>
        private ICommand _createPackageCommand;

        /// <summary>
        /// 选择教材
        /// </summary>
        private ICommand _selectBookCommand;

        /// <summary>
        /// 选择自定义课本
        /// </summary>
        private ICommand _selectCustomBookCommand;

        /// <summary>
        /// 刷新共享的课件包
        /// </summary>
        private ICommand _refPackageCommand;

        /// <summary>
        /// 查看或者预览任务命令
        /// </summary>
        private ICommand _onPreviewTaskCommand;

        /// <summary>
        /// 点击删除任务命令
        /// </summary>
        private ICommand _onDeleteTaskCommand;

        /// <summary>
        /// 点击了作答详情和试题分析命令
        /// </summary>
        private ICommand _showAnswerDetailCommand;

        /// <summary>
        /// 发送或者隐藏任务命令
        /// </summary>
        private ICommand _onClassTaskShowHideCommand;

        /// <summary>
        /// 班级一栏的查看作件详情按钮点击
        /// </summary>
        private ICommand _onClassShowAnswerDetailCommand;

        /// <summary>
        /// 关闭未发布任务提示
        /// </summary>
        private ICommand _closeUnpublishedTipsCommand;

        /// <summary>
        /// 一键发布
        /// </summary>
        private ICommand _oneKeyPublishCommand;

        /// <summary>
        /// The delete callback's signature carries no package id, so DeleteLessonPackage stores the
        /// id here for DeletePackageCallBack to read when the server answers.
        /// </summary>
        private string _delPackageId;

        /// <summary>
        /// The teaching-activity view model is built and given its class list once, here. The
        /// license banner's visibility is also fixed here from the context's expiry flag and is not
        /// re-evaluated by any other method in this class.
        /// </summary>
        public PrepareHomePageViewModel()
        {
            _prepareTeachViewModel = new PrepareTeachViewModel();
            _prepareTeachViewModel.InitClass();
            if (ContextService.AddInDataCtx.IsLicenseExpired)
            {
                LicenseVisible = Visibility.Visible;
            }
            else
            {
                LicenseVisible = Visibility.Collapsed;
            }
        }

        public HomePageState HomePageState
        {
            get { return _homePageState; }
            set
            {
                _homePageState = value;
                RaisePropertyChanged("HomePageState");
            }
        }

        public Visibility HisLessonPackageVisible
        {
            get { return _hisLessonPackageVisible; }
            set
            {
                _hisLessonPackageVisible = value;
                RaisePropertyChanged("HisLessonPackageVisible");
            }
        }

        public Visibility TasklistVisible
        {
            get { return _taskListVisible; }
            set
            {
                _taskListVisible = value;
                RaisePropertyChanged("TasklistVisible");
            }
        }

        public Visibility TaskListLoadingVisibility
        {
            get { return _taskListLoadingVisibility; }
            set
            {
                _taskListLoadingVisibility = value;
                RaisePropertyChanged("TaskListLoadingVisibility");
            }
        }

        public ObservableCollection<LocalLessonPackageModel> SharedLessonPackages
        {
            // The getter creates an empty collection whenever the field is null. After a callback
            // assigns null, the binding therefore reads a fresh empty list instead of null, and
            // the same happens for any code that reads it later.
            get { return _sharedLessonPackages ?? (_sharedLessonPackages = new ObservableCollection<LocalLessonPackageModel>()); }
            set
            {
                _sharedLessonPackages = value;
                RaisePropertyChanged("SharedLessonPackages");
            }
        }

        public Visibility LessonPackageLoadingVisibility
        {
            get { return _lessonPackageLoadingVisibility; }
            set
            {
                _lessonPackageLoadingVisibility = value;
                RaisePropertyChanged("LessonPackageLoadingVisibility");
            }
        }

        public LocalLessonPackageModel MyLessonPackage
        {
            get { return _myLessonPackage; }
            set
            {
                _myLessonPackage = value;
                // UpdateContext runs before the change notification, so the context manager
                // already holds the new package, or null, by the time the bound views react to
                // MyLessonPackage changing.
                UpdateContext();
                RaisePropertyChanged("MyLessonPackage");
            }
        }

        public int CourseRecordTotalNum
        {
            get { return _courseRecordTotalNum; }
            set
            {
                _courseRecordTotalNum = value;
                RaisePropertyChanged("CourseRecordTotalNum");
            }
        }

        public string UnPublishedTips
        {
            get { return _unPublishedTips; }
            set
            {
                _unPublishedTips = value;
                RaisePropertyChanged("UnPublishedTips");
            }
        }

        public Visibility UnPublishedTipsVisible
        {
            get { return _unPublishedTipsVisible; }
            set
            {
                _unPublishedTipsVisible = value;
                RaisePropertyChanged("UnPublishedTipsVisible");
            }
        }

        public Visibility LicenseVisible
        {
            get { return _LicenseVisible; }
            set
            {
                _LicenseVisible = value;
                RaisePropertyChanged("LicenseVisible");
            }
        }

        public ObservableCollection<Task> CourseRecords
        {
            get { return _courseRecords; }
            set
            {
                _courseRecords = value;
                RaisePropertyChanged("CourseRecords");
            }
        }

        public ICommand CreatePackageCommand
        {
            // Each command is created on first read and cached in its field, so every binding to a
            // command receives the same RelayCommand instance.
            get { return _createPackageCommand ?? (_createPackageCommand = new RelayCommand(CreatePackageCommand_execute)); }
        }

        public ICommand SelectBookCommand
        {
            get { return _selectBookCommand ?? (_selectBookCommand = new RelayCommand(SelectBookCommand_execute)); }
        }

        public ICommand SelectCustomBookCommand
        {
            get { return _selectCustomBookCommand ?? (_selectCustomBookCommand = new RelayCommand(SelectCustomBookCommand_execute)); }
        }

        public ICommand RefPackageCommand
        {
            get { return _refPackageCommand ?? (_refPackageCommand = new RelayCommand(RefHistoryPackageCommand_execute)); }
        }

        public ICommand OnPreviewTaskCommand
        {
            get { return _onPreviewTaskCommand ?? (_onPreviewTaskCommand = new RelayCommand<FrameworkElement>(OnPreviewTaskCommandExecute)); }
        }

        public ICommand OnDeleteTaskCommand
        {
            get { return _onDeleteTaskCommand ?? (_onDeleteTaskCommand = new RelayCommand<FrameworkElement>(OnDeleteTaskCommandExecute)); }
        }

        public ICommand ShowAnswerDetailCommand
        {
            // The answer-detail command and the class-level answer-detail command share
            // ShowAnswerDetailCommandCanExec. Both are therefore disabled together whenever
            // _isLoading is true.
            get { return _showAnswerDetailCommand ?? (_showAnswerDetailCommand = new RelayCommand<FrameworkElement>(OnShowAnswerDetailCommand, ShowAnswerDetailCommandCanExec)); }
        }

        public ICommand OnClassTaskShowHideCommand
        {
            get { return _onClassTaskShowHideCommand ?? (_onClassTaskShowHideCommand = new RelayCommand<FrameworkElement>(OnClassTaskShowHideCommandExec, ShowHideCommandCanExec)); }
        }

        public ICommand OnClassShowAnswerDetailCommand
        {
            get { return _onClassShowAnswerDetailCommand ?? (_onClassShowAnswerDetailCommand = new RelayCommand<FrameworkElement>(OnClassShowAnswerDetailCommandExec, ShowAnswerDetailCommandCanExec)); }
        }

        public ICommand CloseUnpublishedTipsCommand
        {
            get { return _closeUnpublishedTipsCommand ?? (_closeUnpublishedTipsCommand = new RelayCommand(CloseUnpublishedTipsCommandExec)); }
        }

        public ICommand OneKeyPublishCommand
        {
            get { return _oneKeyPublishCommand ?? (_oneKeyPublishCommand = new RelayCommand(OneKeyPublishCommandExec)); }
        }

        /// <summary>
        /// The checks run in order. A missing current package, or one with an empty bookId, gives
        /// NoBook. If a book is set but no own package was loaded, the result is NoPrepare. Any
        /// other case gives PreparedThisYear.
        /// </summary>
        private HomePageState GetHomePageState()
        {
            if (ContextService.AddInDataCtx.CurrentLessonPackage == null ||
                String.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentLessonPackage.bookId))
            {
                return HomePageState.NoBook;
            }
            if (MyLessonPackage == null)
            {
                return HomePageState.NoPrepare;
            }

            return HomePageState.PreparedThisYear;

        }

        /// <summary>
        /// Queries the teacher's own package for the current catalog. When no catalog is set it
        /// clears both the own and the shared packages and sends no request. The action runs inside
        /// the callback after the own-package fields are set, which is how Load and
        /// LoadLessonPackage chain their follow-up steps.
        /// </summary>
        private void LoadMyLessonPackages(Action afterLoadedAction)
        {
            if (ContextService.AddInDataCtx.CurrentLessonPackage == null ||
                String.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentLessonPackage.catalogId))
            {
                MyLessonPackage = null;
                SharedLessonPackages = null;
                return;
            }

            // shareing "1" together with isQueryDefault "1" and a single-item page selects the own
            // package. The shared query sends shareing "0" with a page size of 2.
            var req = new GetLessonPackageListReq()
            {
                catalogId = PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.catalogId,
                bookId = PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.bookId,
                shareing = "1",
                isQueryDefault = "1",
                pagination = new JsonModel.Public.Pagination() { pageNo = "1", numPerPage = "1" },
                title = ""
            };
            // GetPackageCallBack treats a non-null action as the marker for the own-package
            // branch. A caller that passes null, such as AttachmentOperate, still updates
            // MyLessonPackage because the null is replaced here with a no-op.
            if (afterLoadedAction == null)
            {
                afterLoadedAction = () => { };
            }
            GetPackageData(req, afterLoadedAction);
        }

        /// <summary>
        /// Fills the shared-package list shown when the teacher has no own package. With no catalog
        /// it clears the list without calling the server. The request goes out without an action,
        /// so the callback takes the shared branch.
        /// </summary>
        private void LoadShareLessonPackages()
        {
            if (ContextService.AddInDataCtx.CurrentLessonPackage == null
              || string.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentLessonPackage.catalogId))
            {
                SharedLessonPackages = null;
                return;
            }

            var req = new GetLessonPackageListReq();
            req.catalogId = PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.catalogId;
            req.bookId = PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.bookId;
            req.shareing = "0";
            // The page size of 2 matches the Take(2) in the callback, so at most two shared
            // packages are ever shown.
            req.pagination = new JsonModel.Public.Pagination { pageNo = "1", numPerPage = "2" };
            req.title = ""; //新增加的请求参数

            GetPackageData(req);
        }

        /// <summary>
        /// The package spinner is shown before the request is sent. GetPackageCallBack hides it
        /// again on both success and failure.
        /// </summary>
        private void GetPackageData(GetLessonPackageListReq req, Action afterLoadedAction = null)
        {
            LessonPackageLoadingVisibility = Visibility.Visible;
            //获取数据
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetLessonPackageListReq, GetLessonPackageListResp>().
                GetJsonData(req, (isSuccess, resp, exception) =>
                                     {
                                         GetPackageCallBack(isSuccess, resp, exception, afterLoadedAction);
                                     });
        }

        /// <summary>
        /// A single callback serves both package queries, and whether afterLoadedAction is null
        /// decides which fields it updates. On success resp is used without a null check. On
        /// failure only the targeted field is cleared before any error handling.
        /// </summary>
        private void GetPackageCallBack(bool isSuccess, GetLessonPackageListResp resp, Exception exception, Action afterLoadedAction)
        {
            if (isSuccess)
            {
                if (afterLoadedAction != null)
                {
                    if (resp.lessonPackageList != null && resp.lessonPackageList.Count > 0)
                    {
                        // ToResourceList wraps the server list as view models, and only element
                        // [0] is kept. With numPerPage "1" the response is expected to hold at
                        // most one package.
                        MyLessonPackage = LessonPackageHelper.ToResourceList(resp.lessonPackageList, UsageEnvironmentEnum.MyLessonPackage, this)[0];
                        TasklistVisible = Visibility.Visible;
                    }
                    else
                    {
                        MyLessonPackage = null;
                        TasklistVisible = Visibility.Collapsed;
                    }
                    // The history-package entry is shown whenever the response carries a non-empty
                    // hisLessonPackageId, whether or not an own package was found.
                    HisLessonPackageVisible = String.IsNullOrEmpty(resp.hisLessonPackageId) ? Visibility.Collapsed : Visibility.Visible;
                    // The follow-up runs only after MyLessonPackage has been set, and with it the
                    // context. AfterLoadMyLessonPackages and LoadCourseRecord depend on that
                    // state.
                    afterLoadedAction();
                }
                else
                {
                    if (resp.lessonPackageList != null && resp.lessonPackageList.Count > 0)
                    {
                        // If the server returns three packages, Take(2) keeps the first two. A
                        // list of two or fewer is used as it is.
                        var tempList = resp.lessonPackageList.Count > 2 ? resp.lessonPackageList.Take(2).ToList() : resp.lessonPackageList;
                        SharedLessonPackages = LessonPackageHelper.ToResourceList(tempList, UsageEnvironmentEnum.ShareLessonPackage, this).ToObservableCollection();
                    }
                    else
                    {
                        SharedLessonPackages = null;
                    }
                }
            }
            else
            {
                // On failure the field belonging to the request is cleared. For the own package
                // this also clears the context's current package through the MyLessonPackage
                // setter. The follow-up action is not run on this path.
                if (afterLoadedAction != null)
                {
                    MyLessonPackage = null;
                }
                else
                {
                    SharedLessonPackages = null;
                }

                if (resp != null)
                {
                    // Every non-zero result code is logged. A message box appears only for
                    // NetError, titled with the prompt key, and for LocalFailed, titled with the
                    // warning string. Any other code is logged without telling the user.
                    if (resp.serverResult.resultCode != 0)
                    {
                        Log.Write(Log.LogType.Error, "获取课件包列表错误", resp.serverResult.resultMessage);
                        if (resp.serverResult.resultCode == ResultCodeEnum.NetError)//弹框提示重新登录
                        {
                            MsgBoxService.ShowMsg(resp.serverResult.resultMessage, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.AppMainPop);
                        }
                        else if (resp.serverResult.resultCode == ResultCodeEnum.LocalFailed)
                        {
                            MsgBoxService.ShowMsg(resp.serverResult.resultMessage, LanguageFactory.GetStringByKey("GlobalLanguage_Warning"), ShowModes.AppMainPop);
                        }
                    }
                }
                if (exception != null)
                {
                    Log.Write(Log.LogType.Error, "异常了！", exception.ToString());
                }
            }
            // This runs after every branch, so the spinner that GetPackageData showed is always
            // hidden once a response has been handled.
            LessonPackageLoadingVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The context manager receives the result of CopyObject on the package's
        /// LessonPackageInfo, or null when there is no own package, so the context always follows
        /// MyLessonPackage.
        /// </summary>
        private void UpdateContext()
        {
            if (MyLessonPackage != null)
            {
                var lessonPackage = (MyLessonPackage.PrimaryObject as LessonPackageInfo).CopyObject();
                BusinessLaunchCommonFactory.GetInstance().GetContextManager().UpdateCurrentLessonPackage(lessonPackage);
            }
            else
            {
                BusinessLaunchCommonFactory.GetInstance().GetContextManager().UpdateCurrentLessonPackage(null);
            }
        }

        /// <summary>
        /// Public so that callers, such as the task-delete callback, can refresh the task records.
        /// Without a catalog or lesson package id it resets the count, list and visibilities and
        /// sends no request.
        /// </summary>
        public void LoadCourseRecord()
        {
            if (ContextService.AddInDataCtx.CurrentLessonPackage == null
                || String.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentLessonPackage.catalogId)
                || String.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentLessonPackage.lessonPackageId))
            {
                CourseRecordTotalNum = 0;
                TaskListLoadingVisibility = Visibility.Collapsed;
                TasklistVisible = Visibility.Collapsed;
                CourseRecords = null;
                return;
            }

            // The status filter "2,3,4" asks for tasks of the current lesson package, which is
            // passed as courseHourId. The unpublished-task query uses status "1".
            var req = new QueryTaskListReq()
            {
                status = "2,3,4",
                orderType = "0",
                catalogId = ContextService.AddInDataCtx.CurrentLessonPackage.catalogId,
                courseHourId = ContextService.AddInDataCtx.CurrentLessonPackage.lessonPackageId
            };

            //获取数据
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<QueryTaskListReq, QueryTaskListResp>().GetJsonData(req, QueryTaskRecordListCallBack);
        }

        /// <summary>
        /// The spinner is hidden first, so an early return that leaves the list unchanged never
        /// leaves it showing. The two calls below then show it and hide it again while a changed
        /// list is applied.
        /// </summary>
        private void QueryTaskRecordListCallBack(bool isSuccess, QueryTaskListResp resp, Exception exception)
        {
            TaskListLoadingVisibility = Visibility.Collapsed;

            if (isSuccess)
            {
                // CompareTaskList returns false when the first three returned tasks match the
                // displayed ones. The existing collection is then kept, which avoids rebuilding
                // the bound list on every reload.
                if (CompareTaskList(resp.taskList) == false)
                {
                    return;
                }

                TaskListLoadingVisibility = Visibility.Visible;
                if (resp.taskList.IsNotEmpty())
                {
                    // taskNum is the total count shown next to the list. For example, taskNum "7"
                    // gives 7 while only three tasks are listed. A value that cannot be parsed
                    // leaves totalCount at 0.
                    Int32.TryParse(resp.taskNum, out int totalCount);
                    CourseRecordTotalNum = totalCount;

                    // Only the first three tasks are displayed. For example, five returned tasks
                    // give a collection of the first three, in server order.
                    var tempList = resp.taskList.Count <= 3 ? resp.taskList : resp.taskList.Take(3);
                    CourseRecords = new ObservableCollection<Task>(tempList);
                }
                else
                {
                    CourseRecordTotalNum = 0;
                    CourseRecords = null;
                }
                TaskListLoadingVisibility = Visibility.Collapsed;
            }
            else
            {
                // On failure the current list and count are left as they are. The server error is
                // logged and reported the same way as in GetPackageCallBack.
                if (resp != null)
                {
                    if (resp.serverResult.resultCode != 0)
                    {
                        Log.Write(Log.LogType.Error, "获取任务记录错误", resp.serverResult.resultMessage);
                        if (resp.serverResult.resultCode == ResultCodeEnum.NetError)//弹框提示重新登录
                        {
                            MsgBoxService.ShowMsg(resp.serverResult.resultMessage, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.AppMainPop);
                        }
                        else if (resp.serverResult.resultCode == ResultCodeEnum.LocalFailed)
                        {
                            MsgBoxService.ShowMsg(resp.serverResult.resultMessage, LanguageFactory.GetStringByKey("GlobalLanguage_Warning"), ShowModes.AppMainPop);
                        }
                    }
                }
                if (exception != null)
                {
                    Log.Write(Log.LogType.Error, "异常了！", exception.ToString());
                }
            }
        }

        /// <summary>
        /// 检查是否有未发布课件包
        /// </summary>
        private void CheckUnPublisedLessonPackage()
        {
            // The request carries no parameters, and the server decides which package, if any,
            // counts as unpublished. Load sends it only while _isFirstLoad is still true.
            var req = new GetNewCountReq();
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetNewCountReq, GetNewCountResp>().GetJsonData(req, CheckUnPublisedLessonPackageCallBack);
        }

        /// <summary>
        /// On success with a non-empty courseHourId, the callback records the package id for
        /// one-key publishing, adds an entry to the shared unpublished list and shows the tip
        /// banner. A response without an id changes nothing except _isFirstLoad.
        /// </summary>
        private void CheckUnPublisedLessonPackageCallBack(bool isSuccess, GetNewCountResp resp, Exception exception)
        {
            if (isSuccess)
            {
                if (resp != null && !String.IsNullOrEmpty(resp.courseHourId))
                {
                    UnPublishedPackageId = resp.courseHourId;
                    var taskList = new List<JsonModel.Task.CommonModel.CourseTaskInfoQuery>();
                    if (!string.IsNullOrEmpty(resp.courseTaskId))
                    {
                        // courseTaskId is a comma-separated id list. For example, "a,b" becomes
                        // two entries, each with status "1". An empty string leaves the task list
                        // empty.
                        taskList = resp.courseTaskId.Split(',').Select(id => new JsonModel.Task.CommonModel.CourseTaskInfoQuery()
                        {
                            courseTaskId = id,
                            status = "1"
                        }).ToList();
                    }

                    var lessonPackage = new LessonPackageInfo()
                    {
                        lessonPackageId = resp.courseHourId,
                        lessonPackageName = resp.name,
                        UnpublishedTask = new List<JsonModel.Task.CommonModel.CourseTaskInfoQuery>(taskList)
                    };
                    // The entry is added without checking whether the package is already in the
                    // list. GetUnPublisedTaskListCallBack looks up its entries by lessonPackageId.
                    PrepareCenterBootstrapper.PrepareContext.UnPublishedPackages.Add(lessonPackage);

                    string name = resp.name;
                    // The localized template receives the package name as {0} and resp.unNum as
                    // {1}.
                    UnPublishedTips = string.Format(LanguageFactory.GetStringByKey("PrepareCenter_TaskChangesInfo"),
                                                         name, resp.unNum);
                    UnPublishedTipsVisible = Visibility.Visible;
                }
                // _isFirstLoad is cleared only on success, whether or not a package was reported.
                // After a failed check the next Load sends the check again.
                _isFirstLoad = false;
            }
        }


        /// <summary>
        /// Called only from AfterLoadMyLessonPackages when MyLessonPackage is not null, which is
        /// why resourcesId can be read here without a check.
        /// </summary>
        private void GetUnPublisedTaskList()
        {
            var req = new QueryTaskListReq
                         {
                             status = "1",
                             orderType = "0",
                             catalogId = ContextService.AddInDataCtx.CurrentLessonPackage.catalogId,
                             courseHourId = MyLessonPackage.resourcesId
                         };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<QueryTaskListReq, QueryTaskListResp>().GetJsonData(req, GetUnPublisedTaskListCallBack);
        }

        /// <summary>
        /// Builds the own package's unpublished tasks and stores them in the shared
        /// UnPublishedPackages list. An empty task list leaves any existing entry unchanged rather
        /// than clearing it.
        /// </summary>
        private void GetUnPublisedTaskListCallBack(bool isSuccess, QueryTaskListResp resp, Exception exception)
        {
            if (isSuccess)
            {
                if (resp.taskList != null && resp.taskList.Count > 0)
                {
                    // Select here is lazy. Both branches below wrap it in a new List, which
                    // enumerates it once, so the stored entry holds a materialized list.
                    var taskList = resp.taskList.Select(task => new JsonModel.Task.CommonModel.CourseTaskInfoQuery()
                                                                    {
                                                                        activityType = task.activityType,
                                                                        courseTaskId = task.courseTaskId,
                                                                        sectionType = task.sectionType,
                                                                        status = "1"
                                                                    });

                    // The entry is found by matching the own package's resourcesId against
                    // lessonPackageId. If an entry exists, only its task list is replaced, and its
                    // name and id are kept.
                    var lessonPackage = PrepareCenterBootstrapper.PrepareContext.UnPublishedPackages.FirstOrDefault(o => MyLessonPackage.resourcesId.Equals(o.lessonPackageId));

                    if (lessonPackage == null)
                    {
                        lessonPackage = new LessonPackageInfo()
                        {
                            lessonPackageId = MyLessonPackage.resourcesId,
                            lessonPackageName = MyLessonPackage.resourcesName,
                            UnpublishedTask = new List<JsonModel.Task.CommonModel.CourseTaskInfoQuery>(taskList)
                        };
                        PrepareCenterBootstrapper.PrepareContext.UnPublishedPackages.Add(lessonPackage);
                    }
                    else
                    {
                        lessonPackage.UnpublishedTask = new List<JsonModel.Task.CommonModel.CourseTaskInfoQuery>(taskList);
                    }

                }
            }
            else
            {
                if (resp != null)
                {
                    if (resp.serverResult.resultCode != 0)
                    {
                        Log.Write(Log.LogType.Error,
                                      "获取任务记录错误",
                                      resp.serverResult.resultMessage);
                    }
                }
                if (exception != null)
                {
                    Log.Write(Log.LogType.Error, "异常了！", exception.ToString());
                }
                // This failure path also sets _isFirstLoad to false, so a later Load will not
                // repeat the unpublished-package check.
                _isFirstLoad = false;
            }
        }

        /// <summary>
        /// 比较集合相同返回false
        /// </summary>
        /// <param name="tasks"></param>
        /// <returns></returns>
        private bool CompareTaskList(List<Task> tasks)
        {
            // Returns true when the new tasks differ from the displayed ones, and false when they
            // match. With an empty result, the return value is true only when records are
            // currently displayed. For example, empty against two displayed records gives true,
            // which clears the list, while empty against empty gives false.
            if (tasks.IsEmpty())
            {
                return !CourseRecords.IsEmpty();
            }
            // A non-empty result against an empty display always counts as a change, so the first
            // load always fills the list.
            if (CourseRecords.IsEmpty())
            {
                return true;
            }
            // Only the first three tasks are compared, the same slice the callback displays. For
            // example, three displayed records against four returned tasks compare as equal when
            // the first three match, because the count check uses the slice.
            var tempList = tasks.Count <= 3 ? tasks : tasks.Take(3);
            if (tempList.Count() != CourseRecords.Count)
            {
                return true;
            }
            // Tasks are matched by courseTaskId and status, not by position. The same tasks in a
            // different order therefore compare as unchanged.
            foreach (var task in tempList)
            {
                //找到相同的项
                var item = CourseRecords.FirstOrDefault(o => o.courseTaskId.Equals(task.courseTaskId) && o.status.Equals(task.status));
                if (item == null)
                {
                    return true;
                }
                // A displayed end time that is null, or equal to the localized no-limit text,
                // matches a server task with a null or empty endTime. Otherwise the two strings
                // must be equal. For example, displayed "no limit" text against server "" counts
                // as unchanged.
                if (item.endTime == null || item.endTime.Equals(LanguageFactory.GetStringByKey("GlobalLanguage_NoLimit")))
                {
                    if (!String.IsNullOrEmpty(task.endTime))
                    {
                        return true;
                    }
                }
                else
                {
                    if (!item.endTime.Equals(task.endTime))
                    {
                        return true;
                    }
                }
                // Class lists must have the same length. Each server class must then find a
                // displayed class with the same classId, schedule and taskView, so toggling
                // visibility on the server alone is enough to count as a change.
                if (task.classList.Count != item.classList.Count)
                {
                    return true;
                }

                //classList也就知道了是否相同
                var nullItemExists = task.classList.Select(cl => item.classList.FirstOrDefault(o => o.classId.Equals(cl.classId) && o.schedule.Equals(cl.schedule) && o.taskView.Equals(cl.taskView))).Any(classItem => classItem == null);
                if (nullItemExists)
                {
                    return true;
                }

                // Subtasks are compared by count and by courseTaskId. For each matched subtask
                // only the class-list count is checked, not the class details.
                if (task.subTaskList.Count != item.subTaskList.Count)
                {
                    return true;
                }
                foreach (var subTask in task.subTaskList)
                {
                    //找到相同的项
                    var itemSub = item.subTaskList.FirstOrDefault(o => o.courseTaskId.Equals(subTask.courseTaskId));
                    if (itemSub == null)
                    {
                        return true;
                    }

                    if (subTask.classList.Count != itemSub.classList.Count)
                    {
                        return true;
                    }
                }
            }
            // Reached only when every compared task, class and subtask matched, and it tells the
            // callback to keep the current collection.
            return false;
        }

        /// <summary>
        /// Full refresh of the page. The records are cleared first, so CompareTaskList sees an
        /// empty display and the callback always rebuilds the list. The unpublished check runs in
        /// parallel with the package query and is not ordered against it.
        /// </summary>
        public void Load()
        {
            CourseRecords = null;
            CourseRecordTotalNum = 0;
            if (_isFirstLoad)
            {
                CheckUnPublisedLessonPackage();
            }
            // LoadCourseRecord is chained after the own-package callback so that it reads the
            // context package that the MyLessonPackage setter has just updated.
            LoadMyLessonPackages(() =>
                                     {
                                         AfterLoadMyLessonPackages();
                                         LoadCourseRecord();
                                     });
        }

        /// <summary>
        /// Reloads only the packages and the page state and leaves the task records alone. Dialogs
        /// that can change packages use it as their close callback.
        /// </summary>
        public void LoadLessonPackage()
        {
            LoadMyLessonPackages(AfterLoadMyLessonPackages);
        }

        /// <summary>
        /// With no own package the shared packages are fetched. Otherwise the unpublished tasks of
        /// the own package are fetched. The page state is computed in both cases from the freshly
        /// set MyLessonPackage.
        /// </summary>
        private void AfterLoadMyLessonPackages()
        {
            if (MyLessonPackage == null)
            {
                LoadShareLessonPackages();
            }
            else
            {
                GetUnPublisedTaskList();
            }
            HomePageState = GetHomePageState();
        }

        /// <summary>
        /// The book view comes from the courseware book service and is shown in a maximized popup
        /// over the main window. Nothing is reloaded afterwards in this method.
        /// </summary>
        private void SelectBookCommand_execute()
        {
            UserControl bookView = Core.CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.Courseware.ICourcewareServiceFactory>().GetBookService().GetSwitchBookView(null, false, null);
            AiPopupWin.Show(Application.Current.MainWindow, bookView, LanguageFactory.GetStringByKey("GlobalLanguage_PleaseSelectBook"), ModelStatus.Maximum, true, false, false, false, false);
        }

        private void SelectCustomBookCommand_execute()
        {
            UserControl bookView = Core.CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.Courseware.ICourcewareServiceFactory>().GetBookService().GetAddCustomizeBookView(null, false, null);
            AiPopupWin.Show(Application.Current.MainWindow, bookView, LanguageFactory.GetStringByKey("GlobalLanguage_AddCustomTextbooks"), ModelStatus.Maximum, true, false, false, false, false);
        }

        /// <summary>
        /// Requires a selected catalog, and otherwise shows a prompt. The created package is read
        /// from the dialog's view model after Show returns. Nothing more happens when the view
        /// model or the package is null, and this is the case when the dialog produced no package.
        /// </summary>
        private void CreatePackageCommand_execute()
        {
            if (ContextService.AddInDataCtx.CurrentLessonPackage == null
                || String.IsNullOrEmpty(PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.catalogId))
            {
                MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.PrepareCenter_ChoiceCatalogForPackage,
                                       MsgButton.OK,
                                       LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.AppMainPop);
                return;
            }
            LessonPackageInfo lessonPackage = null;

            // lessonPackage is passed by ref but is not read afterwards. The result comes from the
            // dialog's view model instead.
            var createLessonPack = new CreateLessonPackage(ref lessonPackage);
            AiPopupWin.Show(OwnWindowService.GetOwnWindow(), createLessonPack, LanguageFactory.GetStringByKey("PrepareCenter_NewLessonpackage7"), ModelStatus.Maximum, true, true);
            var createPackageViewModel = createLessonPack.DataContext as CreateLessonPackageViewMode;
            if (createPackageViewModel == null)
            {
                return;
            }
            //取得创建后的课件包
            var package = createPackageViewModel.GetCreatedLessonpackage();
            if (package == null)
            {
                return;
            }

            // The page is refreshed before the new package is fetched, so the home page already
            // reflects the new package when the lesson view opens.
            Load();

            // appointLessonPackageId asks for the package that was just created. Its first list
            // entry is opened in the lesson view, and closing that view reloads the packages.
            var req = new GetLessonPackageListReq
            {
                bookId = ContextService.AddInDataCtx.CurrentLessonPackage.bookId,
                catalogId = ContextService.AddInDataCtx.CurrentLessonPackage.catalogId,
                appointLessonPackageId = package.lessonPackageId
            };
            // The owner window is captured before the asynchronous call and used in the callback.
            // A failed response, or an empty list, opens nothing.
            var wnd = OwnWindowService.GetOwnWindow();
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetLessonPackageListReq, GetLessonPackageListResp>().GetJsonData(req,
                      (b, resp, arg3) =>
                      {
                          if (b && resp != null && resp.lessonPackageList != null && resp.lessonPackageList.Count > 0)
                          {
                              CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.Lesson.ILessonServiceFactory>().GetLessonService()
                                  .ShowLessonView(resp.lessonPackageList[0], wnd, o => LoadLessonPackage());
                          }
                      });
        }

        /// <summary>
        /// ShowMoreLesson is called first and the packages are reloaded after it returns, so any
        /// package chosen in that view is picked up.
        /// </summary>
        private void RefHistoryPackageCommand_execute()
        {
            CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.Lesson.ILessonServiceFactory>().GetLessonService().ShowMoreLesson(OwnWindowService.GetOwnWindow());
            LoadLessonPackage();
        }

        /// <summary>
        /// The lesson view opens with no package argument, and its close callback reloads the
        /// packages. ItemOperate case "1" reaches this method and ignores the clicked item.
        /// </summary>
        public void EditPackage()
        {
            CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.Lesson.ILessonServiceFactory>().GetLessonService().ShowLessonView(OwnWindowService.GetOwnWindow(),
                                                                                                o => LoadLessonPackage());
        }

        /// <summary>
        /// Opens the detail view for the clicked package and then reloads the packages to pick up
        /// any change made in it.
        /// </summary>
        public void BrowsePackage(LocalLessonPackageModel lessonPackage)
        {
            var package = lessonPackage.PrimaryObject as LessonPackageInfo;
            CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.Lesson.ILessonServiceFactory>().GetLessonService().ShowLessonViewDetail(OwnWindowService.GetOwnWindow(), package);
            LoadLessonPackage();
        }

        /// <summary>
        /// Deleting is refused in offline mode, and Cancel in the confirmation stops it. The server
        /// is asked to delete with isRefer "0", and the id is kept for the callback.
        /// </summary>
        public void DeleteLessonPackage(LocalLessonPackageModel lessonPackage)
        {
            if (ContextService.AddInDataCtx.RunType == AddinService.Enum.RunType.Offline)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OffLineCanotUse"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.AppMainPop);
                return;
            }
            if (MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("PrepareCenter_ConfirmDeleteLessonpackage"), MsgButton.OkCancel, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.AppMainPop) == MsgResult.Cancel)
            {
                return;
            }
            var req = new DeleteLessonPackageListReq { isRefer = "0", lessonPackageId = lessonPackage.resourcesId };
            _delPackageId = lessonPackage.resourcesId;
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DeleteLessonPackageListReq, DeleteLessonPackageListResp>()
                .GetJsonData(req, DeletePackageCallBack);
        }

        private void DeletePackageCallBack(bool isSucceed, DeleteLessonPackageListResp resp, Exception exception)
        {
            if (isSucceed)
            {
                // The deleted package's entry, if any, is removed from the shared unpublished
                // list. Only the first match is removed.
                if (PrepareCenterBootstrapper.PrepareContext.UnPublishedPackages.Any(o => _delPackageId.Equals(o.lessonPackageId)))
                {
                    var pack = PrepareCenterBootstrapper.PrepareContext.UnPublishedPackages.First(o => _delPackageId.Equals(o.lessonPackageId));
                    PrepareCenterBootstrapper.PrepareContext.UnPublishedPackages.Remove(pack);
                }

                // The page reloads and clears the records only when the deleted package was the
                // one shown as the own package. Deleting a shared package changes nothing else
                // here.
                if (_delPackageId.Equals(MyLessonPackage.resourcesId))
                {
                    LoadLessonPackage();
                    if (CourseRecords != null)
                    {
                        CourseRecords = null;
                        CourseRecordTotalNum = 0;
                    }
                }
            }
            else
            {
                if (resp != null)
                {
                    // On failure the server message is logged and shown in a warning box unless
                    // the message equals "0".
                    if (resp.serverResult.resultMessage != "0")
                    {
                        Log.Write(Log.LogType.Error, "删除课件包错误", resp.serverResult.resultMessage);
                        MsgBoxService.ShowMsg(resp.serverResult.resultMessage, LanguageFactory.LanguageKeys.GlobalLanguage_Warning, ShowModes.AppMainPop);
                    }
                }
                if (exception != null)
                {
                    Log.Write(Log.LogType.Error, "异常了！", exception.ToString());
                }
            }
        }

        /// <summary>
        /// 查看或者预览任务命令执行
        /// </summary>
        /// <param name="obj"></param>
        private void OnPreviewTaskCommandExecute(FrameworkElement obj)
        {
            // The clicked element's DataContext must be a Task, and otherwise nothing happens. The
            // full task is then fetched by courseTaskId before the player opens.
            var taskData = obj.DataContext as Task;
            if (taskData == null)
            {
                return;
            }
            var req = new GetTaskInfoReq()
            {
                courseTaskId = taskData.courseTaskId,
            };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTaskInfoReq, GetTaskInfoResp>().GetJsonData(req, (b, resp, arg3) =>
            {
                if (!b)
                {
                    return;
                }
                // The player is built and shown through DispatcherUtils.Invoke rather than
                // directly in the callback. It opens as a dialog in Scratch mode with an empty
                // class id.
                DispatcherUtils.Invoke(() =>
                {
                    var factory = CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachTaskPlayer.ITeachTaskPlayerServiceFactory>();
                    var teachTaskInfo = factory.GetTaskModelConverterService().TaskInfoRespConverterToTeachTaskInfo(resp.courseTask);
                    teachTaskInfo.TeachTaskShowType = AddinService.Enum.TeachTask.TeachTaskShowType.Scratch;
                    teachTaskInfo.TeachTaskUsageEnvironment = AddinService.Enum.TeachTask.TeachTaskUsageEnvironment.PrepareLessonDetail;
                    teachTaskInfo.AddInfo = AddinService.Enum.TeachTask.TaskBroweOpenType.TaskFolder;
                    var service = factory.GetTeachTaskPlayerService(teachTaskInfo, ContextService.AddInDataCtx.CurrentLessonPackage, "");
                    service.ShowAsDialog(OwnWindowService.GetOwnWindow());
                });
            });
        }

        /// <summary>
        /// 显示作件详情和教师试卷教师作业命令执行
        /// </summary>
        /// <param name="sender"></param>
        private void OnShowAnswerDetailCommand(FrameworkElement sender)
        {
            // The task comes from the nearest ancestor Grid named "mainGrid". A task with no
            // classes does nothing.
            Grid mainGrid = VisualTreeUtils.GetParentObject<Grid>(sender, "mainGrid") as Grid;
            if (mainGrid == null)
            {
                return;
            }

            var taskData = mainGrid.DataContext as Task;
            if (taskData == null)
            {
                return;
            }
            if (taskData.classList == null || taskData.classList.Count <= 0)
            {
                return;
            }

            // The class id is passed to ShowTask through sender.Tag. For example, with one class
            // its id is used directly, and with three classes the selector dialog decides. Closing
            // the selector without a choice aborts.
            if (taskData.classList.Count == 1)
            {
                sender.Tag = taskData.classList[0].classId;
            }
            else
            {
                var classData = Core.CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.Lesson.ILessonServiceFactory>().GetLessonService().ShowTaskClassSelector(taskData.classList, Window.GetWindow(sender)).Tag as TaskSuitClass;
                if (classData == null)
                {
                    return;
                }
                sender.Tag = classData.classId;
            }
            // TaskListLook mode makes ShowTask read sender.Tag as the class id, which is why Tag
            // must be set first on every path that reaches this call.
            ShowTask(sender, taskData, AddinService.Enum.TeachTask.TeachTaskShowType.TaskListLook);
        }

        /// <summary>
        /// 发送或者隐藏任务命令是否可执行
        /// </summary>
        /// <param name="sender"></param>
        private bool ShowHideCommandCanExec(FrameworkElement sender)
        {
            // Read through the command's CanExecute, so show/hide buttons are disabled while
            // _isLoading is true.
            return !_isLoading;
        }

        /// <summary>
        /// 发送或者隐藏任务命令执行
        /// </summary>
        /// <param name="sender"></param>
        private void OnClassTaskShowHideCommandExec(FrameworkElement sender)
        {
            // The sender's DataContext gives the class row, the ancestor "mainGrid" gives the
            // task, and the child "shBtn" is the button whose icon is updated. If any of them is
            // missing the toggle is abandoned before _isLoading is set.
            if (sender == null)
            {
                return;
            }
            var classData = sender.DataContext as TaskSuitClass;
            if (classData == null)
            {
                return;
            }

            Grid mainGrid = VisualTreeUtils.GetParentObject<Grid>(sender, "mainGrid") as Grid;
            if (mainGrid == null)
            {
                return;
            }

            var taskData = mainGrid.DataContext as Task;
            if (taskData == null)
            {
                return;
            }
            var cmdBtn = VisualTreeUtils.GetChildObject<AiButton>(sender, "shBtn");
            if (cmdBtn == null)
            {
                return;
            }

            // Set before the request and cleared in its callback, whatever the outcome, so the
            // per-class buttons are disabled only while the request is pending.
            _isLoading = true;
            var req = new UpdateTaskViewReq();
            // The request asks for the opposite visibility. For example, a class with taskView "1"
            // sends "0", and any other value sends "1".
            string taskView = classData.taskView == "1" ? "0" : "1";
            req.classList = new List<TaskSuitClass>() { new TaskSuitClass() { classId = classData.classId, taskView = taskView, courseTaskId = taskData.courseTaskId } };

            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<UpdateTaskViewReq, UpdateTaskViewResp>().GetJsonData(req, (b, resp, arg3) =>
            {
                _isLoading = false;
                if (!b)
                {
                    if (arg3 != null)
                    {
                        Log.Write(Log.LogType.Error, "查询课例包列表出错，异常了！", arg3.ToString());
                    }
                    if (resp != null)
                    {
                        if (resp.serverResult.resultCode != 0)
                        {
                            Log.Write(Log.LogType.Error, "查询课例包列表出错", resp.serverResult.resultMessage);
                        }
                    }

                    // On failure classData.taskView is left unchanged, so the row keeps its old
                    // state and only a popup is shown.
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("PrepareCenter_OperateFail"), true);
                    return;
                }
                //修改图标
                string strResName;
                // The local taskView is flipped only after the server confirms. "1" becomes "0"
                // with the hidden icon and message, and anything else becomes "1" with the visible
                // icon and message.
                if (classData.taskView == "1")
                {
                    classData.taskView = "0";
                    strResName = "IconClassHidden";
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_TaskHidden"), true);
                }
                else
                {
                    classData.taskView = "1";
                    strResName = "IconClassVisiable";
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_TaskVisible"), true);
                }
                // The icon is looked up by resource key from the button, and each state gets its
                // own brush. This runs through DispatcherUtils.Invoke because it changes UI
                // element properties from the callback.
                DispatcherUtils.Invoke(() =>
                                           {
                                               cmdBtn.PathData = cmdBtn.TryFindResource(strResName) as Geometry;
                                               cmdBtn.PathColor = Object.Equals(classData.taskView, "1")
                                                   ? new SolidColorBrush(Color.FromRgb(29, 137, 231))
                                                   : new SolidColorBrush(Color.FromRgb(122, 150, 175));
                                           });

            });
        }



        private bool ShowAnswerDetailCommandCanExec(FrameworkElement obj)
        {
            // Read through the CanExecute of both answer-detail commands, so they stay disabled
            // while a task request started by ShowTask or the visibility toggle is pending.
            return !_isLoading;
        }

        /// <summary>
        /// 班级一栏的查看作件详情按钮点击
        /// </summary>
        /// <param name="sender"></param>
        private void OnClassShowAnswerDetailCommandExec(FrameworkElement sender)
        {
            if (sender == null)
            {
                return;
            }
            var taskSuitClass = sender.DataContext as TaskSuitClass;
            // The row's class id goes into Tag because ShowTask reads the class id from sender.Tag
            // in TaskListLook mode, so there is no class selector on this path.
            sender.Tag = taskSuitClass.classId;

            Grid mainGrid = VisualTreeUtils.GetParentObject<Grid>(sender, "mainGrid") as Grid;
            if (mainGrid == null)
            {
                return;
            }

            var taskData = mainGrid.DataContext as Task;
            ShowTask(sender, taskData, AddinService.Enum.TeachTask.TeachTaskShowType.TaskListLook);
        }

        /// <summary>
        /// 点击删除任务命令执行
        /// </summary>
        /// <param name="obj"></param>
        private void OnDeleteTaskCommandExecute(FrameworkElement obj)
        {
            // The delete runs only after the user confirms with OK. The record list is refreshed
            // only if the server reports success.
            var taskData = obj.DataContext as Task;
            if (taskData == null)
            {
                return;
            }
            string title = LanguageFactory.LanguageKeys.GlobalLanguage_Prompt;
            if (MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_TaskPublishedCheckDelete"), MsgButton.OkCancel, title, ShowModes.AppMainPop)
                == MsgResult.Cancel)
            {
                return;
            }

            var req = new DeleteTaskReq()
            {
                courseTaskId = taskData.courseTaskId
            };

            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DeleteTaskReq, DeleteTaskResp>().GetJsonData(req, (b, resp, arg3) =>
            {
                if (!b)
                {
                    return;
                }
                // The list is nulled before reloading, so CompareTaskList sees an empty display
                // and the removal always shows. When no tasks remain, LoadCourseRecord sets the
                // count to 0.
                CourseRecords = null;
                LoadCourseRecord();
            });
        }

        /// <summary>
        /// 一键发布执行
        /// </summary>
        private void OneKeyPublishCommandExec()
        {
            // Publishes every task of the package recorded by the unpublished-package check.
            // Nothing happens until that check has stored an id.
            if (UnPublishedPackageId == null)
            {
                return;
            }

            var req = new PublishTaskReq() { courseHourId = UnPublishedPackageId };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<PublishTaskReq, PublishTaskResp>().GetJsonData(req,
                                                                                                                      (b, resp, arg3) =>
                                                                                                                          {
                                                                                                                              if (!b)
                                                                                                                              {
                                                                                                                                  // For result code 111709 the popup puts the server
                                                                                                                                  // message in brackets in front of the text under
                                                                                                                                  // GlobalLanguage_PropertyNotSetComplete. Any other
                                                                                                                                  // failure shows the generic publish-failed text.
                                                                                                                                  if (resp != null && resp.serverResult.resultCode == 111709)
                                                                                                                                  {
                                                                                                                                      MsgBoxService.ShowPopupMsg("【" + resp.serverResult.resultMessage + "】" + LanguageFactory.GetStringByKey("GlobalLanguage_PropertyNotSetComplete"), true);
                                                                                                                                  }
                                                                                                                                  else
                                                                                                                                  {
                                                                                                                                      MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_PublishFail"), true);
                                                                                                                                  }
                                                                                                                                  if (arg3 != null)
                                                                                                                                  {
                                                                                                                                      Log.Write(Log.LogType.Error, "一键发布课例包出错，异常了！", arg3.ToString());
                                                                                                                                  }
                                                                                                                                  if (resp != null)
                                                                                                                                  {
                                                                                                                                      if (resp.serverResult.resultCode != 0)
                                                                                                                                      {
                                                                                                                                          Log.Write(Log.LogType.Error, "一键发布课例包出错", resp.serverResult.resultMessage);
                                                                                                                                      }
                                                                                                                                  }

                                                                                                                                  return;
                                                                                                                              }
                                                                                                                              // When the published package is the current one, a
                                                                                                                              // published message is broadcast through the
                                                                                                                              // messenger. Otherwise this method hides the tip and
                                                                                                                              // removes the package from the shared unpublished
                                                                                                                              // list. The success popup is shown in both cases.
                                                                                                                              if (UnPublishedPackageId == ContextService.AddInDataCtx.CurrentLessonPackage?.lessonPackageId)
                                                                                                                              {
                                                                                                                                  Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(AddinService.Message.LessonPackageMessage.MSG_LESSONPACKAGE_PUBLISHED);
                                                                                                                              }
                                                                                                                              else
                                                                                                                              {
                                                                                                                                  //提示消失
                                                                                                                                  UnPublishedTipsVisible = Visibility.Collapsed;
                                                                                                                                  //找到对应的课件包将其删除
                                                                                                                                  var lessonPackage = PrepareCenterBootstrapper.PrepareContext.UnPublishedPackages.FirstOrDefault(o => UnPublishedPackageId.Equals(o.lessonPackageId));
                                                                                                                                  if (lessonPackage != null)
                                                                                                                                  {
                                                                                                                                      PrepareCenterBootstrapper.PrepareContext.UnPublishedPackages.Remove(lessonPackage);
                                                                                                                                  }
                                                                                                                              }
                                                                                                                              MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ReleaseSucc"), true);
                                                                                                                          });
        }

        /// <summary>
        /// This only hides the banner. UnPublishedPackageId is kept, so one-key publish remains
        /// possible after the tip is closed.
        /// </summary>
        private void CloseUnpublishedTipsCommandExec()
        {
            UnPublishedTipsVisible = Visibility.Collapsed;
        }

        /// <summary>
        /// 重新引用
        /// </summary>
        /// <param name="lessonPackage"></param>
        public void ReferSharedLessonPackage(LocalLessonPackageModel lessonPackage)
        {
            // The lesson service receives false, the package and the owner window, and
            // LoadLessonPackage is passed as the callback that reloads the packages.
            var package = lessonPackage.PrimaryObject as LessonPackageInfo;
            CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.Lesson.ILessonServiceFactory>().GetLessonService().ReferSharedLessonPackage(false,
                                                                                                                                       package,
                                OwnWindowService.GetOwnWindow(), LoadLessonPackage);
        }

        /// <summary>
        /// 显示任务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="taskData"></param>
        /// <param name="showType"></param>
        private void ShowTask(FrameworkElement sender, Task taskData, AddinService.Enum.TeachTask.TeachTaskShowType showType)
        {
            // Marks the page as busy, which disables the per-class commands until the task-info
            // callback clears the flag. Only a successful response opens the player.
            _isLoading = true;
            var req = new GetTaskInfoReq
            {
                courseTaskId = taskData.courseTaskId
            };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTaskInfoReq, GetTaskInfoResp>().
                GetJsonData(req,
                            (b, resp, exception) =>
                            {
                                _isLoading = false;
                                if (!b)
                                {
                                    return;
                                }
                                DispatcherUtils.Invoke(() =>
                                {
                                    var factory = CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachTaskPlayer.ITeachTaskPlayerServiceFactory>();
                                    var teachTaskInfo = factory.GetTaskModelConverterService().TaskInfoRespConverterToTeachTaskInfo(resp.courseTask);
                                    teachTaskInfo.TeachTaskShowType = showType;
                                    teachTaskInfo.TeachTaskUsageEnvironment = AddinService.Enum.TeachTask.TeachTaskUsageEnvironment.PrepareLessonDetail;
                                    string classId = "";
                                    // In TaskListLook mode the class id comes from sender.Tag,
                                    // which both answer-detail handlers set before calling. Other
                                    // modes pass an empty id.
                                    if (showType == AddinService.Enum.TeachTask.TeachTaskShowType.TaskListLook)
                                    {
                                        classId = sender.Tag.ToString();
                                    }
                                    // The player is owned by the sender's window. When the element
                                    // is not in a window, the service's own window is used
                                    // instead, if the service is available.
                                    var wnd = Window.GetWindow(sender);
                                    if (wnd == null && OwnWindowService != null)
                                    {
                                        wnd = OwnWindowService.GetOwnWindow();
                                    }
                                    var service = factory.GetTeachTaskPlayerService(teachTaskInfo, ContextService.AddInDataCtx.CurrentLessonPackage, classId);
                                    service.ShowAsDialog(wnd);
                                });
                            });

        }

        public void ItemOperate(object obj)
        {
            var btn = obj as FrameworkElement;
            if (btn == null)
            {
                return;
            }
            // Tag selects the action: "0" browse, "1" edit, "2" re-refer the shared package, "3"
            // delete. Any other value does nothing, and the package comes from the button's
            // DataContext.
            string strOpType = btn.Tag as string;
            var lessonPackage = btn.DataContext as LocalLessonPackageModel;
            switch (strOpType)
            {
                case "0":
                    BrowsePackage(lessonPackage);
                    break;
                case "1":
                    EditPackage();
                    break;
                case "2":
                    ReferSharedLessonPackage(lessonPackage);
                    break;
                case "3":
                    DeleteLessonPackage(lessonPackage);
                    break;
            }
        }

        public void AttachmentOperate(object obj)
        {
            var btn = obj as FrameworkElement;
            if (btn == null)
            {
                return;
            }
            // For attachments the action comes from Uid, the package from Tag and the attachment
            // from DataContext. "0" opens the PPT, and "1" deletes it and then reloads the own
            // package.
            string strOpType = btn.Uid;
            var lessonPackage = btn.Tag as LocalLessonPackageModel;
            var attachment = btn.DataContext as LocalLessonPackageAttachment;
            switch (strOpType)
            {
                case "0":
                    var packageInfo = lessonPackage.PrimaryObject as LessonPackageInfo;
                    var pptInfo = attachment.PrimaryObject as LessonResourceInfo;
                    //登录用户是否属于创建人
                    if (packageInfo.createUserId.Equals(ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount))
                    {
                        // isNeedSave is turned on only when the package's createUserId equals the
                        // login account, so only the creator's edits are marked for saving.
                        pptInfo.isNeedSave = true;
                    }
                    // Opening is queued with BeginInvoke instead of running inside this handler,
                    // so the click handler returns first.
                    DispatcherUtils.BeginInvoke(() => new PptHelper().OpenPPT(packageInfo, pptInfo));
                    break;
                case "1":
                    // The delete callback calls LoadMyLessonPackages(null). The null becomes a
                    // no-op action, so the own package is still refreshed, but the shared packages
                    // and the page state are not.
                    DispatcherUtils.BeginInvoke(() => PptHelper.DeletePPT(lessonPackage, attachment, () => LoadMyLessonPackages(null)));
                    break;
                case "2":
                    //未实现备课中心预览
                    break;
            }
        }
    }
}
