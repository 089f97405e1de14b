/*
 * Shows one navigation section's tasks for a lesson package as a paged list, and lets the user
 * reorder them, show or hide them per class, create, edit, preview, answer, copy and delete them.
 * InitData must run first, because GetTaskList and every callback read LessonPackageInfo and
 * NavigationInfo. Each load goes through GetTaskList, which asks the JSON data service for one
 * page and appends the results to TaskList on the dispatcher. TaskReleaseCallback resets paging
 * and reloads page 1. It is the shared refresh after copy, delete and swap-free edits, and after
 * the saved, published and ended messages registered in the constructor. Element-based commands
 * find their task through the DataContext of an ancestor Grid named mainGrid, and the view-type
 * actions end in ShowTask, which opens the task player dialog.
 */
namespace RalmeNix.Lesson.Controls.ViewModel
{
    using RalmeNix.BusinessCommon;
    using RalmeNix.BusinessCommon.MsgBoxService;
    using RalmeNix.Core;
    using RalmeNix.GlobalLanguage;
    using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
    using RalmeNix.JsonModel.Task.CommonModel;
    using RalmeNix.JsonModel.Task.DeleteTask;
    using RalmeNix.JsonModel.Task.GetTaskInfo;
    using RalmeNix.JsonModel.Task.QueryTaskList;
    using RalmeNix.JsonModel.Task.SaveAsTask;
    using RalmeNix.JsonModel.Task.UpdateTaskView;
    using RalmeNix.LaunchMVVM.Command;
    using RalmeNix.LaunchMVVM.ViewModel;
    using RalmeNix.Lesson.Controls.View;
    using RalmeNix.Lesson.Interface;
    using RalmeNix.Lesson.Service;
    using RalmeNix.UIResources.Controls;
    using RalmeNix.UIResources.Enums;
    using MelroRex.LaunchUtils;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    public class TaskListViewModel : ViewModelBase, ITaskInfoVmBase
    {
        /// <summary>
        /// Created on first read by the TaskList getter, so bindings and the AddRange in
        /// GetTaskList never see null.
        /// </summary>
        private ObservableCollection<Task> _taskList;

        /// <summary>
        /// 导航信息
        /// </summary>
        public AddinService.Interface.BusinessFramework.TaskNavigation NavigationInfo { get; set; }

        /// <summary>
        /// 课例包信息
        /// </summary>
        public LessonPackageInfo LessonPackageInfo { get; set; }

        /// <summary>
        /// 是否可使用任务位置交换
        /// </summary>
        public bool EnableSwapBtn
        {
            // Kept in the base class's named value store. SwapTask clears it while a reorder
            // request is in flight, and the response sets it back whether it succeeded or failed.
            get { return this.GetValue<bool>("EnableSwapBtn"); }
            set { this.SetValue("EnableSwapBtn", value); }
        }

        /// <summary>
        /// 当前页
        /// </summary>
        public int CurPageIndex
        {
            // One-based. InitData and TaskReleaseCallback set it to 1. GetTaskList stores the
            // requested page here only when asked to clear.
            get { return this.GetValue<int>("CurPageIndex"); }
            set { this.SetValue("CurPageIndex", value); }
        }

        /// <summary>
        /// 每页个数
        /// </summary>
        public int PageSize
        {
            // Sent to the server as numPerPage, and set back to 6 on every init or refresh.
            get { return this.GetValue<int>("PageSize"); }
            set { this.SetValue("PageSize", value); }
        }

        /// <summary>
        /// 话题详细总数
        /// </summary>
        public int TotalCount
        {
            // Taken from the response's taskNum. It keeps its previous value when taskNum does not
            // parse as an integer, and it is assigned only when the parsed count differs.
            get { return this.GetValue<int>("TotalCount"); }
            set { this.SetValue("TotalCount", value); }
        }

        public ObservableCollection<Task> TaskList
        {
            get
            {
                // Lazy creation keeps the getter non-null even before any page has loaded.
                if (this._taskList == null)
                    this._taskList = new ObservableCollection<Task>();
                return this._taskList;
            }
            set
            {
                // Replacing the whole collection fires no collection events, so the explicit
                // notification is what makes bound views pick up the new instance, as in SwapTask.
                this._taskList = value;
                this.RaisePropertyChanged("TaskList");
            }
        }

        /// <summary>
        /// InitData collapses this for the WrongQuizTask section and makes it visible for every
        /// other section.
        /// </summary>
        private Visibility _isMoreTask;
        /// <summary>
        /// 添加更多任务按钮
        /// </summary>
        public Visibility IsMoreTask
        {
            get { return this._isMoreTask; }
            set { this._isMoreTask = value; this.RaisePropertyChanged("IsMoreTask"); }
        }

        /// <summary>
        /// Set from the latest page response alone: an empty page makes it visible and a non-empty
        /// page collapses it, regardless of items already in TaskList.
        /// </summary>
        private Visibility _nullDataVisible;
        /// <summary>
        /// 当前无数据显示
        /// </summary>
        public Visibility NullDataVisible { get { return this._nullDataVisible; } set { this._nullDataVisible = value; this.RaisePropertyChanged("NullDataVisible"); } }

        /// <summary>
        /// The up and down commands receive the Task itself as their parameter, while every other
        /// command receives the clicked FrameworkElement.
        /// </summary>
        public ICommand OnUpResourceCommand { get; set; }

        public ICommand OnDnResourceCommand { get; set; }

        public ICommand OnClassTaskShowHideCommand { get; set; }

        public ICommand OnEditTaskCommand { get; set; }

        public ICommand OnPreviewTaskCommand { get; set; }

        public ICommand OnDeleteTaskCommand { get; set; }

        public ICommand OnCopyTaskCommand { get; set; }

        public ICommand OnAnswerTaskCommand { get; set; }

        public ICommand OnAnswerOneTaskCommand { get; set; }

        /// <summary>
        /// False until the first GetTaskList response after InitData arrives, whether that response
        /// succeeded or failed. Nothing else in this class reads it.
        /// </summary>
        public bool InitGetedData=false;
        public TaskListViewModel()
        {
            this.EnableSwapBtn = true;
            this.NullDataVisible = Visibility.Collapsed;

            // The generic argument of each RelayCommand must match the CommandParameter the view
            // binds: Task for the two swap commands, FrameworkElement for the rest.
            this.OnUpResourceCommand = new RelayCommand<Task>(this.OnUpResourceCommandExecute);
            this.OnDnResourceCommand = new RelayCommand<Task>(this.OnDnResourceCommandExecute);
            this.OnClassTaskShowHideCommand = new RelayCommand<FrameworkElement>(this.OnClassTaskShowHideCommandExecute);
            this.OnEditTaskCommand = new RelayCommand<FrameworkElement>(this.OnEditTaskCommandExecute);
            this.OnPreviewTaskCommand = new RelayCommand<FrameworkElement>(this.OnPreviewTaskCommandExecute);
            this.OnDeleteTaskCommand = new RelayCommand<FrameworkElement>(this.OnDeleteTaskCommandExecute);
            this.OnCopyTaskCommand = new RelayCommand<FrameworkElement>(this.OnCopyTaskCommandExecute);
            this.OnAnswerTaskCommand = new RelayCommand<FrameworkElement>(this.OnAnswerTaskCommandExecute);
            this.OnAnswerOneTaskCommand = new RelayCommand<FrameworkElement>(this.OnAnswerOneTaskCommandExecute);

            // Registers three messages, each owned by this instance. A saved task goes to
            // TaskModifyCallback, a published lesson package to TaskReleaseCallback, and an ended
            // task to TaskEndCallback. Each of them can end in a reload of page 1.
            var messangerService = CoreFactory.GetInstance().GetMessangerService();
            messangerService.GetMessanger().Register<CourseTaskInfoQuery>(AddinService.Message.TeachTaskMsg.MSG_TASKSAVED, this.TaskModifyCallback, this);
            messangerService.GetMessanger().Register(AddinService.Message.LessonPackageMessage.MSG_LESSONPACKAGE_PUBLISHED, this.TaskReleaseCallback, this);
            messangerService.GetMessanger().Register<AddinService.Model.TeachTask.TeachChildTaskInfo>(AddinService.Message.TeachTaskMsg.MSG_TASKENDED, this.TaskEndCallback, this);
        }

        /// <summary>
        /// 初始化话题数据
        /// </summary>
        public void InitData(LessonPackageInfo lessonPackage, AddinService.Interface.BusinessFramework.TaskNavigation navigationInfo)
        {
            //记录课例包对象
            this.LessonPackageInfo = lessonPackage;
            //记录当前导航项
            this.NavigationInfo = navigationInfo;
            // The wrong-quiz section has no "add more" button. GetTaskList and ShowTask also
            // branch on this key.
            if ((navigationInfo.key == AddinService.Interface.BusinessFramework.TaskNavigationEnum.WrongQuizTask))
                this.IsMoreTask = Visibility.Collapsed;
            else
                this.IsMoreTask = Visibility.Visible;

            // Paging is reset before the first load, and TotalCount stays 0 until a response
            // reports taskNum.
            this.PageSize = 6;
            this.CurPageIndex = 1;
            this.TotalCount = 0;

            // Cleared so that the flag marks the first response of this particular initialisation.
            this.InitGetedData = false;
            //加载话题列表
            this.GetTaskList(this.CurPageIndex, true);
        }

        /// <summary>
        /// 获取/查询任务列表
        /// </summary>
        /// <param name="curPage"></param>
        /// <param name="bcleardata"></param>
        /// <param name="onDataLoaded">加载成功后的回调，回传加载的任务的个数，可能为0</param>
        public void GetTaskList(int curPage, bool bcleardata = false, Action<int> onDataLoaded = null)
        {
            // When clearing, the page index is recorded and the list is emptied on the dispatcher
            // before the request is sent, so the response appends to an empty list. Without
            // clearing, the response appends after the pages already shown, which is how later
            // pages are added.
            if (bcleardata)
            {
                this.CurPageIndex = curPage;
                DispatcherUtils.Invoke(() => this.TaskList.Clear());
            }

            //获取话题列表
            var reqdata = new QueryTaskListReq
            {
                catalogId = LessonPackageInfo.catalogId,
                courseHourId = LessonPackageInfo.lessonPackageId,
                pagination = new RalmeNix.JsonModel.Public.Pagination { numPerPage = this.PageSize.ToString(CultureInfo.InvariantCulture), pageNo = curPage.ToString(CultureInfo.InvariantCulture) }
            };
            // The wrong-quiz section queries statuses 2,3,4 and sends no sectionType. Other
            // sections also include status 1 and filter by their own section number.
            if (NavigationInfo.key == AddinService.Interface.BusinessFramework.TaskNavigationEnum.WrongQuizTask)
            {
                //错题训练是显示 已下达/已开始/已结束。 排序方式为下达时间倒序
                reqdata.status = "2,3,4";
                reqdata.orderType = "0";
            }
            else
            {
                //排序方式：1升序01、降序
                reqdata.orderType = "0";
                reqdata.status = "1,2,3,4";
                // The section number is the navigation enum's numeric value as an invariant
                // string. TaskModifyCallback builds the same string to match saved tasks, so both
                // must stay in step.
                reqdata.sectionType = EnumUtils.GetNumberByEnum<AddinService.Interface.BusinessFramework.TaskNavigationEnum>(NavigationInfo.key).ToString(CultureInfo.InvariantCulture);
            }

            var dataService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<QueryTaskListReq, QueryTaskListResp>();
            // The callback receives a success flag, the response and an error object. The trailing
            // true is passed through unchanged, as in every other request here.
            dataService.GetJsonData(reqdata, (b, resp, arg3) =>
            {
                // Set on any response, including failures, so it only records that a reply came
                // back.
                if (!InitGetedData)
                    InitGetedData = true;
                // On failure the exception and any non-zero server resultCode are logged, and
                // neither TaskList nor NullDataVisible changes.
                if (!b)
                {
                    if (arg3 != null)
                    {
                        Log.Write(Log.LogType.Error, "查询任务列表出错，异常了！", arg3.ToString(), "");
                    }
                    if (resp != null && resp.serverResult.resultCode != 0)
                    {
                        Log.Write(Log.LogType.Error, "查询任务列表出错", resp.serverResult.resultMessage, "");
                    }
                    return;
                }

                //记录总数
                int count;
                // An unparseable taskNum leaves TotalCount alone, and an unchanged count is not
                // reassigned.
                if (int.TryParse(resp.taskNum, out count) && TotalCount != count)
                    TotalCount = count;

                if (resp.taskList != null && resp.taskList.Count > 0)
                {
                    var pageTasks = new ObservableCollection<Task>();
                    foreach (var item in resp.taskList)
                    {
                        // Display numbers continue from what is already loaded. For example, with
                        // 6 tasks shown and a second page arriving, its items get 0+6+1=7, then 8,
                        // and so on. TaskList.Count is read here, before the dispatcher call
                        // appends anything.
                        item.showSeq = pageTasks.Count + TaskList.Count + 1;
                        item.enable = true;
                        pageTasks.Add(item);
                    }

                    // UI-bound state changes are marshalled to the dispatcher. onDataLoaded is
                    // invoked only in this branch, so it runs only when at least one task arrived.
                    DispatcherUtils.Invoke(() =>
                        {
                            NullDataVisible = Visibility.Collapsed;
                            //追加下一页话题
                            TaskList.AddRange(pageTasks);
                            // Raised in addition to the collection's own events so that bindings
                            // on TaskList itself re-read it after the bulk append.
                            this.RaisePropertyChanged("TaskList");
                            if (onDataLoaded != null)
                                onDataLoaded(pageTasks.Count);
                        });
                }
                else
                    DispatcherUtils.Invoke(() =>
                    {
                        // No tasks on this page: the empty-data hint is shown and the list is left
                        // as it is.
                        NullDataVisible = Visibility.Visible;
                    });
            }, true);
        }

        /// <summary>
        /// 任务结束 回调
        /// </summary>
        /// <param name="data"></param>
        private void TaskEndCallback(AddinService.Model.TeachTask.TeachChildTaskInfo data)
        {
            // Ignores messages without a task id. Otherwise it reloads page 1 only when a task
            // with the same courseTaskId is among the pages already loaded.
            if (data == null || string.IsNullOrEmpty(data.CourseTaskId))
                return;

            //找到它
            var task = TaskList.Any(t => t.courseTaskId.Equals(data.CourseTaskId));
            //找到它，更新之，赞，直接刷新吧
            if (task)
                this.TaskReleaseCallback();
        }

        /// <summary>
        /// 任务修改回调
        /// </summary>
        /// <param name="oTask"></param>
        private void TaskModifyCallback(RalmeNix.JsonModel.Task.CommonModel.CourseTaskInfoQuery oTask)
        {
            // Saves without a sectionType are ignored.
            if (oTask == null || string.IsNullOrEmpty(oTask.sectionType))
                return;

            //是本导航项的任务，则刷新当前页
            var sectionType = EnumUtils.GetNumberByEnum<AddinService.Interface.BusinessFramework.TaskNavigationEnum>(NavigationInfo.key).ToString(CultureInfo.InvariantCulture);
            // Only saves belonging to this view's section trigger a reload. For example, a view
            // whose key maps to 2 reacts only to sectionType "2".
            if (!oTask.sectionType.Equals(sectionType))
                return;
            TaskReleaseCallback();
        }

        /// <summary>
        /// 任务发布回调
        /// </summary>
        private void TaskReleaseCallback()
        {
            // Every refresh starts again from page 1 with a cleared list, so any later pages that
            // were loaded are dropped until they are requested again.
            this.PageSize = 6;
            this.CurPageIndex = 1;
            this.TotalCount = 0;
            //加载话题列表
            this.GetTaskList(1, true);
        }

        #region  命令

        /// <summary>
        /// 上移任务
        /// </summary>
        /// <param name="task"></param>
        private void OnUpResourceCommandExecute(RalmeNix.JsonModel.Task.QueryTaskList.Task task)
        {
            // Moves the task one place toward the top.
            this.SwapTask(task, true);
        }

        /// <summary>
        /// 下移任务
        /// </summary>
        /// <param name="task"></param>
        private void OnDnResourceCommandExecute(RalmeNix.JsonModel.Task.QueryTaskList.Task task)
        {
            // Moves the task one place toward the bottom.
            this.SwapTask(task, false);
        }

        /// <summary>
        /// 交换任务
        /// </summary>
        /// <param name="sourceTask">需要交换的任务对象</param>
        /// <param name="up">上移</param>
        private void SwapTask(RalmeNix.JsonModel.Task.QueryTaskList.Task sourceTask, bool up)
        {
            // Blocks further swaps until the server answers, so two reorders never overlap.
            this.EnableSwapBtn = false;

            // The source must be in TaskList and must have a neighbour in the chosen direction.
            // Going up from index 0, or down from the last index, makes the indexer throw.
            var srcIndex = this.TaskList.IndexOf(sourceTask);
            var dstTask = up ? this.TaskList[srcIndex - 1] : this.TaskList[srcIndex + 1];

            // sequenceNo is the order the server stores. It is swapped locally first so the
            // request can carry the new values.
            var tempN = sourceTask.sequenceNo;
            sourceTask.sequenceNo = dstTask.sequenceNo;
            dstTask.sequenceNo = tempN;

            // showSeq is the display order. For example, tasks numbered 3 and 4 become 4 and 3,
            // and the re-sort after success puts them in their new places.
            var sourceShowSeq = sourceTask.showSeq;
            sourceTask.showSeq = dstTask.showSeq;
            dstTask.showSeq = sourceShowSeq;

            // One request carries both tasks with their exchanged sequence numbers.
            var req = new UpdateTaskViewReq { courseTaskList = new List<CourseTaskOrder>() };
            req.courseTaskList.Add(new CourseTaskOrder { courseTaskId = sourceTask.courseTaskId, sequenceNo = sourceTask.sequenceNo.ToString() });
            req.courseTaskList.Add(new CourseTaskOrder { courseTaskId = dstTask.courseTaskId, sequenceNo = dstTask.sequenceNo.ToString() });
            var dataService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<UpdateTaskViewReq, UpdateTaskViewResp>();
            dataService.GetJsonData(req, (b, resp, arg3) =>
            {
                // Re-enabled whatever the outcome. On failure only logging happens, and the list
                // keeps its current order.
                this.EnableSwapBtn = true;
                if (!b)
                {
                    if (arg3 != null)
                    {
                        Log.Write(Log.LogType.Error, "修改任务顺序出错，异常了！", arg3.ToString(), "");
                    }
                    if (resp != null && resp.serverResult.resultCode != 0)
                    {
                        Log.Write(Log.LogType.Error, "修改任务顺序出错", resp.serverResult.resultMessage, "");
                    }
                }
                else
                {
                    // On success a new collection sorted by showSeq is assigned through the
                    // setter, which raises the TaskList change for the view.
                    TaskList = TaskList.OrderBy(task => task.showSeq).ToObservableCollection();
                }
            }, true);
        }

        /// <summary>
        /// 切换任务在班级的显示/隐藏
        /// </summary>
        /// <param name="sender"></param>
        private void OnClassTaskShowHideCommandExecute(FrameworkElement sender)
        {
            // The clicked element's DataContext is the class entry, the mainGrid ancestor supplies
            // the task, and the shBtn child is the button restyled after the server answers. Any
            // of these missing ends the command silently.
            if (sender == null)
                return;
            var classItem = sender.DataContext as TaskSuitClass;
            if (classItem == null)
                return;
            var mainGrid = VisualTreeUtils.GetParentObject<Grid>(sender, "mainGrid");
            if (mainGrid == null)
                return;
            var task = mainGrid.DataContext as Task;
            if (task == null)
                return;
            var cmdBtn = VisualTreeUtils.GetChildObject<AiButton>(sender, "shBtn");
            if (cmdBtn == null)
                return;

            var reqdata = new UpdateTaskViewReq();
            // Any value other than "1" counts as hidden, so the toggle turns "1" into "0" and
            // everything else into "1".
            var taskView = classItem.taskView == "1" ? "0" : "1";
            // Only the class list is sent, with a single entry for this class and task.
            reqdata.classList = new List<TaskSuitClass> { new TaskSuitClass { classId = classItem.classId, taskView = taskView, courseTaskId = task.courseTaskId } };

            var taService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<UpdateTaskViewReq, UpdateTaskViewResp>();
            taService.GetJsonData(reqdata, (b, resp, arg3) =>
            {
                if (!b)
                {
                    if (arg3 != null)
                    {
                        Log.Write(Log.LogType.Error, "查询课例包列表出错，异常了！", arg3.ToString(), "");
                    }
                    if (resp != null && resp.serverResult.resultCode != 0)
                    {
                        Log.Write(Log.LogType.Error, "查询课例包列表出错", resp.serverResult.resultMessage, "");
                    }
                    return;
                }
                // After success the same flip is applied to the bound class entry, and the button
                // height, icon, colour and popup text are switched to match the new state.
                DispatcherUtils.Invoke(() =>
                {
                    string hideIconName;
                    if (classItem.taskView == "1")
                    {
                        classItem.taskView = "0";
                        cmdBtn.Height = 16;
                        hideIconName = "IconClassHidden";
                        MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_TaskHidden"));
                    }
                    else
                    {
                        classItem.taskView = "1";
                        cmdBtn.Height = 15;
                        hideIconName = "IconClassVisiable";
                        MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_TaskVisible"));
                    }
                    // The icon is looked up as a resource by key from the button. The colour is
                    // one of two fixed RGB brushes, chosen by whether taskView is now "1".
                    cmdBtn.PathData = cmdBtn.TryFindResource(hideIconName) as Geometry;
                    cmdBtn.PathColor = Equals(classItem.taskView, "1") ? new SolidColorBrush(Color.FromRgb(29, 137, 231)) : new SolidColorBrush(Color.FromRgb(122, 150, 175));
                });
            }, true);
        }

        /// <summary>
        /// Maps each module key to the task type of the same name. Any key without a case falls
        /// back to ActionModule.
        /// </summary>
        private AddinService.Enum.TeachTask.TeachTaskType ModuleKeyToTeachTaskType(AddinService.Model.SystemConfig.ModuleKey moduleKey)
        {
            switch (moduleKey)
            {
                case AddinService.Model.SystemConfig.ModuleKey.ActionModule:
                    return AddinService.Enum.TeachTask.TeachTaskType.ActionModule;
                case AddinService.Model.SystemConfig.ModuleKey.BlackboardModule:
                    return AddinService.Enum.TeachTask.TeachTaskType.BlackboardModule;
                case AddinService.Model.SystemConfig.ModuleKey.BrowserModule:
                    return AddinService.Enum.TeachTask.TeachTaskType.BrowserModule;
                case AddinService.Model.SystemConfig.ModuleKey.CaptureModule:
                    return AddinService.Enum.TeachTask.TeachTaskType.CaptureModule;
                case AddinService.Model.SystemConfig.ModuleKey.ClassWorkModule:
                    return AddinService.Enum.TeachTask.TeachTaskType.ClassWorkModule;
                case AddinService.Model.SystemConfig.ModuleKey.VideoModule:
                    return AddinService.Enum.TeachTask.TeachTaskType.VideoModule;
                case AddinService.Model.SystemConfig.ModuleKey.LessonPlan:
                    return AddinService.Enum.TeachTask.TeachTaskType.LessonPlan;
                case AddinService.Model.SystemConfig.ModuleKey.RemoteTeachingModule:
                    return AddinService.Enum.TeachTask.TeachTaskType.RemoteTeachingModule;
                case AddinService.Model.SystemConfig.ModuleKey.FileModule:
                    return AddinService.Enum.TeachTask.TeachTaskType.FileModule;
                case AddinService.Model.SystemConfig.ModuleKey.WeburlModule:
                    return AddinService.Enum.TeachTask.TeachTaskType.WeburlModule;
                default:
                    return AddinService.Enum.TeachTask.TeachTaskType.ActionModule;
            }
        }

        /// <summary>
        /// Walks a fixed list of ten module keys and keeps the task type for each key that is
        /// present in PreparationConfig.ModuleSettings with IsLoad set. The result is empty when
        /// none qualify.
        /// </summary>
        private List<AddinService.Enum.TeachTask.TeachTaskType> GetSystemTaskTypes()
        {
            var moduleKeys = new List<AddinService.Model.SystemConfig.ModuleKey>();
            moduleKeys.Add(AddinService.Model.SystemConfig.ModuleKey.ActionModule);//画面录制
            moduleKeys.Add(AddinService.Model.SystemConfig.ModuleKey.BlackboardModule);//板书
            moduleKeys.Add(AddinService.Model.SystemConfig.ModuleKey.BrowserModule);//浏览器
            moduleKeys.Add(AddinService.Model.SystemConfig.ModuleKey.CaptureModule);//截屏
            moduleKeys.Add(AddinService.Model.SystemConfig.ModuleKey.ClassWorkModule);//做作业
            moduleKeys.Add(AddinService.Model.SystemConfig.ModuleKey.VideoModule);//视频
            moduleKeys.Add(AddinService.Model.SystemConfig.ModuleKey.LessonPlan);//教案
            moduleKeys.Add(AddinService.Model.SystemConfig.ModuleKey.RemoteTeachingModule);//远程教学
            moduleKeys.Add(AddinService.Model.SystemConfig.ModuleKey.FileModule);//文件
            moduleKeys.Add(AddinService.Model.SystemConfig.ModuleKey.WeburlModule);//网页链接

            var taskTypes = new List<AddinService.Enum.TeachTask.TeachTaskType>();

            var moduleConfig = ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings;
            foreach (var moduleKey in moduleKeys)
            {
                var taskType = ModuleKeyToTeachTaskType(moduleKey);
                if (moduleConfig.ContainsKey(moduleKey))
                {
                    if (moduleConfig[moduleKey].IsLoad)
                    {
                        taskTypes.Add(taskType);
                    }
                }
            }

            return taskTypes;
        }

        /// <summary>
        /// 添加/编辑 task
        /// </summary>
        /// <param name="sender"></param>
        private void OnEditTaskCommandExecute(FrameworkElement sender)
        {
            if (sender == null)
                return;
            // The button name separates creating a new task from editing the task of the row that
            // was clicked.
            if (sender.Name == "newTaskBtn")
            {
                List<AddinService.Enum.TeachTask.TeachTaskType> taskTypeList = GetSystemTaskTypes();
                // With no module enabled there is nothing a new task could use, so a dialog is
                // shown and no editor opens.
                if(taskTypeList.Count<=0)
                {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Lesson_TaskTypeNotAvailable"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.ShowDialog);
                    return;
                }

                var playerService = CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachTaskPlayer.ITeachTaskPlayerServiceFactory>(null);
                // The task part follows the section: BeforeClass, AfterClass, or Class for every
                // other key, WrongQuizTask included. The new task opens in edit mode with
                // ActionModule as its starting type.
                var task = new AddinService.Model.TeachTask.TeachTaskInfo()
                {
                    TeachTaskPart = NavigationInfo.key == AddinService.Interface.BusinessFramework.TaskNavigationEnum.BeforeClass ? AddinService.Enum.TeachTask.TeachTaskPart.BeforeClass :
                        (NavigationInfo.key == AddinService.Interface.BusinessFramework.TaskNavigationEnum.AfterClass ? AddinService.Enum.TeachTask.TeachTaskPart.AfterClass : AddinService.Enum.TeachTask.TeachTaskPart.Class),
                    TeachTaskShowType = AddinService.Enum.TeachTask.TeachTaskShowType.Edit,
                    TeachTaskUsageEnvironment = AddinService.Enum.TeachTask.TeachTaskUsageEnvironment.PrepareCenter,
                    TeachTaskType = AddinService.Enum.TeachTask.TeachTaskType.ActionModule
                };
                var editTaskService = playerService.GetTeachTaskPlayerService(task,
                    LessonPackageInfo);
                // The editor is shown as a dialog owned by the window that contains the clicked
                // button.
                editTaskService.ShowAsDialog(Window.GetWindow(sender));
            }
            else
            {
                // Editing an existing task starts from the row's mainGrid DataContext.
                var mainGrid = VisualTreeUtils.GetParentObject<Grid>(sender, "mainGrid");
                if (mainGrid == null)
                    return;
                var task = mainGrid.DataContext as Task;
                if (task == null)
                    return;
                // Tasks with status 2, 3 or 4 need confirmation before editing. Cancel aborts, and
                // any other result goes on to the editor.
                if ((task.status == "2") || (task.status == "3") || (task.status == "4"))
                {
                    var title = LanguageFactory.LanguageKeys.GlobalLanguage_Prompt;
                    var content = LanguageFactory.GetStringByKey("GlobalLanguage_TaskPublishedContinueEdit");
                    if (MsgBoxService.ShowMsg(content, MsgButton.OkCancel, title, ShowModes.ShowDialog) == MsgResult.Cancel)
                        return;
                }
                ShowTask(sender, task, AddinService.Enum.TeachTask.TeachTaskShowType.Edit);
            }
        }

        /// <summary>
        /// 展示任务（作业）
        /// ClassList：默认全部
        /// </summary>
        /// <param name="sender"></param>
        private void OnAnswerTaskCommandExecute(FrameworkElement sender)
        {
            // Tasks with no class entries cannot be answered, so the command returns without a
            // message.
            var mainGrid = VisualTreeUtils.GetParentObject<Grid>(sender, "mainGrid");
            if (mainGrid == null)
                return;
            var task = mainGrid.DataContext as Task;
            if (task == null)
                return;

            //取得该task的所有（班级）列表
            if (task.classList == null || !(task.classList.Count > 0))
                return;

            //如果只有一个，直接使用之好了
            if (task.classList.Count == 1)
                sender.Tag = task.classList[0].classId;
            //更多各班级者，得让用户选哪个班级，才知道班级id啊
            else
            {
                // With several classes, they are offered sorted by classId in a ClassListSelecter
                // popup. The choice is read from the selector's Tag after Show returns, and a
                // missing selection ends the command.
                var curCls = task.classList.OrderBy(cls => cls.classId);
                var listSelecter = new ClassListSelecter(curCls.ToList());
                AiPopupWin.Show(Window.GetWindow(sender), listSelecter, "选择班级", ModelStatus.INFOMSG, showBottomBar: true, showCloseButton: false);
                var selCls = listSelecter.Tag as TaskSuitClass;
                if (selCls == null)
                    return;

                // The chosen class id travels to ShowTask on the element's Tag, which ShowTask
                // reads for AnswerAssignment.
                sender.Tag = selCls.classId;
            }

            ShowTask(sender, task, AddinService.Enum.TeachTask.TeachTaskShowType.AnswerAssignment);
        }

        /// <summary>
        /// 展示任务（作业）
        /// ClassList：单个
        /// </summary>
        /// <param name="sender"></param>
        private void OnAnswerOneTaskCommandExecute(FrameworkElement sender)
        {
            if (sender == null)
                return;
            var classItem = sender.DataContext as TaskSuitClass;
            if (classItem == null)
                return;
            var mainGrid = VisualTreeUtils.GetParentObject<Grid>(sender, "mainGrid");
            if (mainGrid == null)
                return;
            var task = mainGrid.DataContext as Task;
            if (task == null)
                return;

            // A task with status "1" gets only a popup. Any other status opens the answer view for
            // the clicked class.
            if (task.status == "1")
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("Lesson_TaskUnPublishForClass"));
            }
            else
            {
                // Tag must be set before ShowTask, because ShowTask reads the class id from it.
                sender.Tag = classItem.classId;
                ShowTask(sender, task, AddinService.Enum.TeachTask.TeachTaskShowType.AnswerAssignment);
            }
        }

        /// <summary>
        /// Opens the task in Review mode.
        /// </summary>
        private void OnPreviewTaskCommandExecute(FrameworkElement sender)
        {
            var mainGrid = VisualTreeUtils.GetParentObject<Grid>(sender, "mainGrid");
            if (mainGrid == null)
                return;
            var task = mainGrid.DataContext as Task;
            if (task == null)
                return;
            // In the wrong-quiz section, ShowTask also marks the review as wrong-question
            // training.
            ShowTask(sender, task, AddinService.Enum.TeachTask.TeachTaskShowType.Review);
        }

        /// <summary>
        /// 展示任务
        /// </summary>
        /// <param name="element"></param>
        /// <param name="taskData"></param>
        /// <param name="showType"></param>
        private void ShowTask(FrameworkElement element, Task taskData, AddinService.Enum.TeachTask.TeachTaskShowType showType)
        {
            // Always fetches the full task by id rather than using the list row. A failed request
            // returns silently and opens nothing.
            var reqdata = new GetTaskInfoReq
            {
                courseTaskId = taskData.courseTaskId
            };
            var dataService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTaskInfoReq, GetTaskInfoResp>();
            dataService.GetJsonData(reqdata, (b, resp, arg3) =>
            {
                if (!b)
                    return;

                DispatcherUtils.Invoke(() =>
                    {
                        // The response task is converted into the player's model, then given the
                        // requested show type and the prepare-center environment.
                        var playerService = CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachTaskPlayer.ITeachTaskPlayerServiceFactory>(null);
                        var task = playerService.GetTaskModelConverterService().TaskInfoRespConverterToTeachTaskInfo(resp.courseTask);
                        task.TeachTaskShowType = showType;
                        task.TeachTaskUsageEnvironment = AddinService.Enum.TeachTask.TeachTaskUsageEnvironment.PrepareCenter;
                        //standardBrowse需要区分是预习还是错题训练
                        if (showType == AddinService.Enum.TeachTask.TeachTaskShowType.Review)
                        {
                            if ((NavigationInfo.key == AddinService.Interface.BusinessFramework.TaskNavigationEnum.WrongQuizTask))
                            {
                                task.AddInfo = AddinService.Enum.TeachTask.TaskBroweOpenType.WrongTrain;
                            }
                        }

                        // A class id is passed only for AnswerAssignment, and it is read from
                        // element.Tag. Callers of that mode must therefore have set Tag, as both
                        // answer commands do.
                        string classId = "";
                        if (showType == AddinService.Enum.TeachTask.TeachTaskShowType.AnswerAssignment)
                            classId = element.Tag.ToString();

                        // Opened as a dialog owned by the window that contains the element.
                        var editTaskService = playerService.GetTeachTaskPlayerService(task,
                            LessonPackageInfo,classId);
                        editTaskService.ShowAsDialog(Window.GetWindow(element));
                    });
            }, true);
        }

        /// <summary>
        /// Copies a task under a new title and then reloads page 1.
        /// </summary>
        private void OnCopyTaskCommandExecute(FrameworkElement sender)
        {
            var mainGrid = VisualTreeUtils.GetParentObject<Grid>(sender, "mainGrid");
            if (mainGrid == null)
                return;
            var task = mainGrid.DataContext as Task;
            if (task == null)
                return;

            //为发布的任务不能复制
            if (task.classList == null || !(task.classList.Count > 0))
            {
                // A task with no class entries cannot be copied. A popup explains this and no
                // request is sent.
                DispatcherUtils.Invoke(() => MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("Lesson_TaskNotPublishCantCopy")));
            }
            else
            {
                // The server saves a copy whose title is the original title plus "-副本". For
                // example, "Unit 1" becomes "Unit 1-副本".
                var reqdata = new SaveAsTaskReq
                {
                    courseTaskId = task.courseTaskId,
                    taskTitle = task.taskTitle + "-副本"
                };
                var dataService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SaveAsTaskReq, SaveAsTaskResp>();
                dataService.GetJsonData(reqdata, (b, resp, arg3) =>
                {
                    if (!b)
                    {
                        if (arg3 != null)
                        {
                            Log.Write(Log.LogType.Error, "复制任务出错，异常了！", arg3.ToString(), "");
                        }
                        if (resp != null && resp.serverResult.resultCode != 0)
                        {
                            Log.Write(Log.LogType.Error, "复制任务出错", resp.serverResult.resultMessage, "");
                        }
                        return;
                    }

                    // Reloads from page 1, which brings the copy into the list.
                    this.TaskReleaseCallback();
                }, true);
            }
        }

        /// <summary>
        /// Deletes a task after confirmation, broadcasts the deletion and reloads page 1.
        /// </summary>
        private void OnDeleteTaskCommandExecute(FrameworkElement sender)
        {
            var mainGrid = VisualTreeUtils.GetParentObject<Grid>(sender, "mainGrid");
            if (mainGrid == null)
                return;
            var taskData = mainGrid.DataContext as Task;
            if (taskData == null)
                return;

            var content = LanguageFactory.GetStringByKey("Lesson_ConfirmDeleteTask");
            var title = LanguageFactory.LanguageKeys.GlobalLanguage_Prompt;
            // Tasks with status 2, 3 or 4 get a different confirmation text. Cancel aborts and any
            // other result deletes.
            if ((taskData.status == "2") || (taskData.status == "3") || (taskData.status == "4"))
                content = LanguageFactory.GetStringByKey("GlobalLanguage_TaskPublishedCheckDelete");
            if (MsgBoxService.ShowMsg(content, MsgButton.OkCancel, title, ShowModes.ShowDialog) == MsgResult.Cancel)
                return;

            var reqdata = new DeleteTaskReq { courseTaskId = taskData.courseTaskId };
            var dataService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DeleteTaskReq, DeleteTaskResp>();
            dataService.GetJsonData(reqdata, (b, resp, arg3) =>
            {
                if (!b)
                {
                    if (arg3 != null)
                    {
                        Log.Write(Log.LogType.Error, "删除任务出错，异常了！", arg3.ToString(), "");
                    }
                    if (resp != null && resp.serverResult.resultCode != 0)
                    {
                        Log.Write(Log.LogType.Error, "删除任务出错", resp.serverResult.resultMessage, "");
                    }
                    return;
                }

                // The deletion is announced as a saved message with status "0". This instance
                // unregisters around the broadcast so its own TaskModifyCallback does not receive
                // it, then registers again with the same handler.
                var messangerService = CoreFactory.GetInstance().GetMessangerService();
                messangerService.GetMessanger().UnRegister(AddinService.Message.TeachTaskMsg.MSG_TASKSAVED, this);
                var courseTask = new RalmeNix.JsonModel.Task.CommonModel.CourseTaskInfoQuery { courseTaskId = taskData.courseTaskId, status = "0" };
                messangerService.GetMessanger().NotifyColleagues(AddinService.Message.TeachTaskMsg.MSG_TASKSAVED, courseTask);
                messangerService.GetMessanger().Register<CourseTaskInfoQuery>(AddinService.Message.TeachTaskMsg.MSG_TASKSAVED, this.TaskModifyCallback, this);

                // The list is refreshed directly, because this view's own message handler was left
                // out of the broadcast.
                this.TaskReleaseCallback();
            }, true);
        }

        #endregion
    }
}
