/*
 * Keeps the task toolbar's grouped task list and the previous/next navigation over it. The
 * constructor creates one empty header per navigation entry from the business service. InitData
 * then merges each fresh task list into those headers and carries over selection state by task id
 * and version. After that, AdjustHeaders drops tasks not delivered in that call and
 * SortExtendedTasksByTime orders the extended group. GoLast and GoNext flatten all headers into
 * one ordered list, use FindLast or FindNext to find the neighbour of the working task or subtask,
 * and pass it to the owning TaskToolBar, first clearing other selections through DeSelectOtherTask
 * when the toolbar shows selection numbers. The IsNew flag on each task is the state that
 * InitData, UpdateClassTaskView and AdjustHeaders share.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Task.CommonModel;
using RalmeNix.JsonModel.Task.QueryTaskList;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using MelroRex.LaunchUtils;

namespace RalmeNix.CommonUIControl.Task
{
    using Task = RalmeNix.JsonModel.Task.QueryTaskList.Task;

    public class TaskToolBarViewModel : ViewModelBase
    {
        /// <summary>
        /// Navigation entries from which InitData builds headers on demand; after the constructor
        /// it also holds the appended Extended entry, which gets no header up front.
        /// </summary>
        private readonly List<TaskNavigation> _taskNavigations;
        private ObservableCollection<TaskWithHeader> _allTaskList;
        private ICommand _goLastCommand;
        private ICommand _goNextCommand;

        public TaskToolBarViewModel()
        {
            var service = BusinessFactory.GetInstance().GetTaskNavigationService();
            _taskNavigations = service.GetShowTaskNavigation();
            // Every shown navigation gets an empty header here, so groups start in the service's
            // order before any task arrives.
            foreach (var navigation in _taskNavigations)
            {
                AllTaskList.Add(new TaskWithHeader
                {
                    Header = navigation.name,
                    IsChecked = false,
                    IsShow = true,
                    TaskType = navigation.key,
                    Tasks = new ObservableCollection<RalmeNix.JsonModel.Task.QueryTaskList.Task>()
                });
            }
            //拓展任务在最后
            _taskNavigations.Add(new TaskNavigation
            {
                isEnable = "1",
                key = TaskNavigationEnum.Extended,
                name = "拓展任务"
            });
        }

        public ObservableCollection<TaskWithHeader> AllTaskList
        {
            // Created on first read, so callers, the constructor included, never see null.
            get { return _allTaskList ?? (_allTaskList = new ObservableCollection<TaskWithHeader>()); }
            set
            {
                if (Equals(value, _allTaskList)) return;
                _allTaskList = value;
                RaisePropertyChanged("AllTaskList");
            }
        }

        public ICommand GoLastCommand
        {
            get
            {
                return _goLastCommand ??
                       (_goLastCommand = new RelayCommand(GoLastCommand_Execute, GoLastCommand_CanExecute));
            }
        }

        /// <summary>
        /// Disabled when there is nothing to step back to, that is, when the first task of the
        /// first non-empty header is already working, or its first subtask is when it has two or
        /// more. When no task is working at all this still returns true, and the execute path then
        /// finds nothing and does nothing.
        /// </summary>
        private bool GoLastCommand_CanExecute()
        {
            if (CollectionUtils.IsEmpty(AllTaskList))
            {
                return false;
            }
            var taskWithHeader = AllTaskList.FirstOrDefault(o => CollectionUtils.IsNotEmpty(o.Tasks));
            if (taskWithHeader == null)
            {
                return false;
            }

            var firstTask = taskWithHeader.Tasks.FirstOrDefault();
            if (firstTask == null)
            {
                return false;
            }

            // A task with exactly one subtask is treated like a plain task here, as FindLast and
            // DeSelectOtherTask also treat it.
            var subTaskCount = CollectionUtils.IsEmpty(firstTask.subTaskList) ? 0 : firstTask.subTaskList.Count;
            if (subTaskCount < 2)
            {
                if (firstTask.IsWorking)
                {
                    return false;
                }
            }
            else
            {
                if (firstTask.subTaskList[0].IsWorking)
                {
                    return false;
                }
            }
            return true;
        }

        private void GoLastCommand_Execute()
        {
            if (CollectionUtils.IsEmpty(AllTaskList))
            {
                return;
            }
            Task selectTask;
            // index is the subtask to select, or negative to select the whole task; it is passed
            // on unchanged to the toolbar.
            var index = FindLast(out selectTask);
            if (selectTask == null)
            {
                return;
            }
            // The toolbar comes from the owning window source; if that is not a TaskToolBar the
            // command does nothing.
            var toolbar = OwnWindowService.GetSource() as TaskToolBar;
            if (toolbar != null)
            {
                //只有在显示序号时才需要清除其他选中
                if (toolbar.ShowSelect)
                {
                    DeSelectOtherTask(selectTask, index);
                }
                toolbar.OnTaskItemSelected(selectTask, index);
            }
        }

        public ICommand GoNextCommand
        {
            get
            {
                return _goNextCommand ??
                       (_goNextCommand = new RelayCommand(GoNextCommand_Execute, GoNextCommand_CanExecute));
            }
        }

        /// <summary>
        /// Mirror of GoLastCommand_CanExecute at the other end: disabled when the last task of the
        /// last non-empty header, or its last subtask when it has two or more, is working.
        /// </summary>
        private bool GoNextCommand_CanExecute()
        {
            if (CollectionUtils.IsEmpty(AllTaskList))
            {
                return false;
            }
            var taskWithHeader = AllTaskList.LastOrDefault(o => CollectionUtils.IsNotEmpty(o.Tasks));
            if (taskWithHeader == null)
            {
                return false;
            }

            var lastTask = taskWithHeader.Tasks.LastOrDefault();
            if (lastTask == null)
            {
                return false;
            }

            var subTaskCount = CollectionUtils.IsEmpty(lastTask.subTaskList) ? 0 : lastTask.subTaskList.Count;
            if (subTaskCount < 2)
            {
                if (lastTask.IsWorking)
                {
                    return false;
                }
            }
            else
            {
                if (lastTask.subTaskList[subTaskCount - 1].IsWorking)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same flow as GoLastCommand_Execute, but stepping forward through FindNext.
        /// </summary>
        private void GoNextCommand_Execute()
        {
            if (CollectionUtils.IsEmpty(AllTaskList))
            {
                return;
            }
            Task selectTask;
            var index = FindNext(out selectTask);
            if (selectTask == null)
            {
                return;
            }
            var toolbar = OwnWindowService.GetSource() as TaskToolBar;
            if (toolbar != null)
            {
                //只有在显示序号时才需要清除其他选中
                if (toolbar.ShowSelect)
                {
                    DeSelectOtherTask(selectTask, index);
                }
                toolbar.OnTaskItemSelected(selectTask, index);
            }
        }

        /// <summary>
        /// 排序标题
        /// </summary>
        private void AdjustHeaders()
        {
            //每次刷新数据排序前,先清空新的提示
            var count = AllTaskList.Count;
            // Walks headers backwards so that removing one does not shift the ones still to visit.
            // Only types 1 to 4 are pruned; other headers keep their tasks and IsNew flags
            // untouched.
            for (var i = count - 1; i >= 0; i--)
            {
                var o = AllTaskList[i];
                //自由任务1,整体同步任务2，个人同步任务3，拓展任务4，
                var taskType = (int)o.TaskType;
                if ((taskType < 1) || (taskType > 4))
                {
                    continue;
                }
                if (CollectionUtils.IsEmpty(o.Tasks))
                {
                    AllTaskList.Remove(o);
                    continue;
                }
                var taskCount = o.Tasks.Count;
                for (var k = taskCount - 1; k >= 0; k--)
                {
                    var task = o.Tasks[k];
                    // A task without IsNew was not re-added by the latest InitData, so it is
                    // dropped. Survivors have the flag reset, so the next call treats them as
                    // stale unless they are delivered again. Example: with A and B shown and a
                    // load delivering only B, A is removed, and a header left with no tasks is
                    // removed too.
                    if (!task.IsNew)
                    {
                        o.Tasks.RemoveAt(k);
                        continue;
                    }
                    task.IsNew = false;
                }
                if (CollectionUtils.IsEmpty(o.Tasks))
                {
                    AllTaskList.Remove(o);
                }
            }
            //流式任务在最后
            var streamHeader = AllTaskList.FirstOrDefault(o => o.TaskType == TaskNavigationEnum.StreamTask);
            // Remove followed by Add moves the stream header to the end, whatever order the
            // headers were created in.
            if (streamHeader != null)
            {
                AllTaskList.Remove(streamHeader);
                AllTaskList.Add(streamHeader);
            }
            //可能有任务看不见，当前显示的那个需要ischecked变成true
            if (CollectionUtils.IsNotEmpty(AllTaskList) && !AllTaskList.Any(o => o.IsChecked))
            {
                // First() cannot throw since the list was just checked non-empty. The stream
                // header is never checked here, so if it is the only header, none ends up checked.
                var firstTaskHeader = AllTaskList.First();
                if (firstTaskHeader != null && firstTaskHeader.TaskType != TaskNavigationEnum.StreamTask)
                {
                    firstTaskHeader.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// 拓展任务按创建时间排序
        /// </summary>
        private void SortExtendedTasksByTime()
        {
            var extentHeader =
                AllTaskList.FirstOrDefault(o => o.TaskType == TaskNavigationEnum.Extended);
            if (extentHeader == null || CollectionUtils.IsEmpty(extentHeader.Tasks))
            {
                return;
            }
            // The sorted copy replaces the Tasks collection instance instead of reordering the
            // existing one in place.
            var rawList = extentHeader.Tasks.ToList();
            //sort task by create time desceding
            rawList.Sort((a, b) =>
            {
                // The key is beginTime, or lastModifyTime when beginTime is null or empty; keys
                // are compared ordinally as strings, so their text format decides the order.
                var aCreateTime = string.IsNullOrEmpty(a.beginTime) ? a.lastModifyTime : a.beginTime;
                var bCreateTime = string.IsNullOrEmpty(b.beginTime) ? b.lastModifyTime : b.beginTime;
                var sortResult = string.CompareOrdinal(aCreateTime, bCreateTime);
                if (sortResult == 0)
                {
                    return 0;
                }
                // Inverting the sign sorts newest first: keys "A" and "B" compare negative, so 1
                // is returned and "A" goes after "B". List.Sort is not stable, so tasks with equal
                // keys may swap places.
                return sortResult < 0 ? 1 : -1;
            });
            extentHeader.Tasks = CollectionUtils.ToObservableCollection(rawList);
        }

        /// <summary>
        /// Marks the task as delivered in the current load so AdjustHeaders keeps it. In class
        /// mode, when VncInfo is set, it copies taskView from the first classList entry whose
        /// classId matches the current class; otherwise the task's own taskView stays. A null task
        /// gives null back.
        /// </summary>
        private Task UpdateClassTaskView(Task task)
        {
            if (task == null)
            {
                return null;
            }
            task.IsNew = true;
            if (ContextService.AddInDataCtx.VncInfo == null ||
                CollectionUtils.IsEmpty(task.classList))
            {
                return task;
            }
            //找到上课模式,并修改taskview为班级类型
            foreach (var classInfo in task.classList)
            {
                if (!Equals(classInfo.classId, ContextService.AddInDataCtx.VncInfo.classId))
                {
                    continue;
                }
                task.taskView = classInfo.taskView;
                return task;
            }
            return task;
        }

        /// <summary>
        /// Counts selectable items only in the Extended, WholeTask, IndividualTask and singleTask
        /// headers: a task without subtasks counts as 1, otherwise each subtask counts once.
        /// Example: one task with no subtasks plus one with 3 subtasks gives 4.
        /// </summary>
        public int GetTaskCount()
        {
            if (CollectionUtils.IsEmpty(AllTaskList)) return 0;
            return AllTaskList.Where(
                taskWithHeader =>
                    !(taskWithHeader.TaskType != TaskNavigationEnum.Extended &&
                      taskWithHeader.TaskType != TaskNavigationEnum.WholeTask &&
                      taskWithHeader.TaskType != TaskNavigationEnum.IndividualTask) ||
                    taskWithHeader.TaskType == TaskNavigationEnum.singleTask).Sum(taskWithHeader =>
                {
                    return taskWithHeader.Tasks.Sum(
                        bigTask =>
                            CollectionUtils.IsEmpty(bigTask.subTaskList) ? 1 : bigTask.subTaskList.Count);
                });
        }

        /// <summary>
        /// Merges one full load of tasks. Null or empty input goes straight to AdjustHeaders, which
        /// then removes every task in the pruned header types because none was marked new again.
        /// </summary>
        public void InitData(List<Task> tasks)
        {
            if (CollectionUtils.IsEmpty(tasks))
            {
                AdjustHeaders();
                return;
            }
            foreach (var task in tasks)
            {
                var sectionType = StringUtils.ToInt(task.sectionType);
                if (sectionType == 0 || sectionType > 5) continue;
                //find exist header
                var existHeader = AllTaskList.FirstOrDefault(o => Equals((int)o.TaskType, sectionType));
                // When no header exists yet, one is created from the matching navigation entry;
                // this is how the Extended header, which the constructor does not create, appears.
                if (existHeader == null)
                {
                    //获取不到对应的标题直接略过
                    var taskNavigation =
                        _taskNavigations.FirstOrDefault(
                            o => Equals((int)o.key, sectionType));
                    if (taskNavigation == null)
                    {
                        //Task type not exist! cannot find the corresponding taskNavigation
                        Log.Write(Log.LogType.Exception, task, "任务无法找到对应的类型");
                        continue;
                    }
                    AllTaskList.Add(new TaskWithHeader
                    {
                        TaskType = taskNavigation.key,
                        IsChecked = false,
                        IsShow = true,
                        Header = taskNavigation.name,
                        Tasks = new ObservableCollection<Task> { UpdateClassTaskView(task) }
                    });
                }
                else
                {
                    // A task counts as the same only when both courseTaskId and versionNum match.
                    // A new version is added as a separate task, and the old one, not marked new,
                    // is then dropped by AdjustHeaders.
                    var oldTask =
                        existHeader.Tasks.FirstOrDefault(
                            o => Equals(o.courseTaskId, task.courseTaskId) && Equals(o.versionNum, task.versionNum));
                    if (oldTask != null)
                    {
                        // Carries over expansion and working state, plus subtask working state
                        // matched by subCourseTaskId, so a refresh keeps the current selection;
                        // incoming subtasks with no old match keep the state they arrived with.
                        task.IsChildExpanded = oldTask.IsChildExpanded;
                        task.IsWorking = oldTask.IsWorking;
                        if (CollectionUtils.IsNotEmpty(oldTask.subTaskList) &&
                            CollectionUtils.IsNotEmpty(task.subTaskList))
                        {
                            foreach (var subTask in oldTask.subTaskList)
                            {
                                var newSubTask =
                                    task.subTaskList.FirstOrDefault(
                                        o => Equals(o.subCourseTaskId, subTask.subCourseTaskId));
                                if (newSubTask == null)
                                {
                                    continue;
                                }
                                newSubTask.IsWorking = subTask.IsWorking;
                            }
                        }
                        // Remove followed by Add moves the task to the end, so once stale tasks
                        // are pruned each header holds its tasks in the incoming order.
                        existHeader.Tasks.Remove(oldTask);
                    }
                    existHeader.Tasks.Add(UpdateClassTaskView(task));
                }
            }
            // AdjustHeaders prunes and reorders headers first; the sort then reorders only the
            // surviving tasks of the extended group.
            AdjustHeaders();
            SortExtendedTasksByTime();
        }

        /// <summary>
        /// Makes task the only working item and checks just the header that contains it. An index
        /// below 0, or a task with zero or one subtask, marks the whole task working. Otherwise the
        /// task itself is cleared, only the subtask at index is marked working, and the task is
        /// expanded. Every other task is cleared and collapsed, and all its subtasks are cleared.
        /// </summary>
        public void DeSelectOtherTask(Task task, int index)
        {
            if (CollectionUtils.IsEmpty(AllTaskList)) return;
            //先取消顶层序号，再取消子序号，如果点击的是顶层，就需要给index赋值为0
            var ischecked = false;
            foreach (var item in AllTaskList)
            {
                if (CollectionUtils.IsEmpty(item.Tasks))
                {
                    continue;
                }
                // Reset for each header, so IsChecked ends true only on the header that holds
                // task.
                ischecked = false;
                foreach (var bigTask in item.Tasks)
                {
                    if (Equals(bigTask, task))
                    {
                        ischecked = true;
                        // With exactly one subtask, the task stands for it, so that subtask's own
                        // IsWorking is left as it was.
                        if (CollectionUtils.IsEmpty(bigTask.subTaskList) || bigTask.subTaskList.Count == 1 ||
                            index < 0)
                        {
                            bigTask.IsWorking = true;
                        }
                        else
                        {
                            bigTask.IsWorking = false;
                            //选中了子序号
                            for (var i = 0; i < bigTask.subTaskList.Count; i++)
                            {
                                //当前选中的子序号
                                bigTask.subTaskList[i].IsWorking = (i == index);
                            }
                            //控制树的展开控件的。
                            bigTask.IsChildExpanded = true;
                        }
                    }
                    else
                    {
                        bigTask.IsWorking = false;
                        bigTask.IsChildExpanded = false;
                        if (CollectionUtils.IsEmpty(bigTask.subTaskList))
                        {
                            continue;
                        }
                        foreach (var smallTask in bigTask.subTaskList)
                        {
                            smallTask.IsWorking = false;
                        }
                    }
                }
                item.IsChecked = ischecked;
            }
        }

        /// <summary>
        /// 获取下一个任务
        /// </summary>
        /// <returns>如果获取的是大任务就返回负数</returns>
        public int FindNext(out Task task)
        {
            // Headers are flattened in display order, so stepping crosses from one header into the
            // next. The return value is the subtask index to select within task, or -1 to select a
            // whole task; task is null when nothing is working or the working item is the very
            // last one.
            var allTasks = new List<Task>();
            foreach (var taskWithHeader in AllTaskList)
            {
                if (CollectionUtils.IsEmpty(taskWithHeader.Tasks))
                {
                    continue;
                }
                allTasks.AddRange(taskWithHeader.Tasks);
            }
            var count = allTasks.Count;
            if (count == 0)
            {
                task = null;
                return -1;
            }
            var subTaskCount = 0;
            var isFind = false;
            // Trace: A without subtasks is working, followed by B with 3 subtasks, so B comes back
            // with 0. If subtask 1 of B is working, B comes back with 2. If subtask 2 is working,
            // the loop breaks with isFind set and the next iteration returns the following task.
            for (var i = 0; i < count; i++)
            {
                if (isFind)
                {
                    //这个是找到的下一个任务
                    task = allTasks[i];
                    return CollectionUtils.IsEmpty(task.subTaskList) ? -1 : 0;
                }
                subTaskCount = CollectionUtils.IsEmpty(allTasks[i].subTaskList) ? 0 : allTasks[i].subTaskList.Count;
                //如果子任务个数为0 或者是 1
                if (subTaskCount < 2)
                {
                    //正在工作,存在此任务进行下一个任务的查找
                    if (allTasks[i].IsWorking)
                    {
                        isFind = true;
                        // When the last task is the working one, isFind is set but the loop ends,
                        // so the method falls through to null and -1.
                        if (i + 1 >= count)
                        {
                            continue;
                        }
                        task = allTasks[i + 1];
                        return CollectionUtils.IsEmpty(task.subTaskList) ? -1 : 0;
                    }
                    continue;
                }
                //判断子任务所有的的工作状态，有任意一个子任务正在进行那么就可以选定其他任务了
                for (var j = 0; j < subTaskCount; j++)
                {
                    if (!allTasks[i].subTaskList[j].IsWorking)
                    {
                        continue;
                    }
                    isFind = true;
                    if (j + 1 >= subTaskCount)
                    {
                        break;
                    }
                    task = allTasks[i];
                    return j + 1;
                }
            }
            task = null;
            return -1;
        }

        /// <summary>
        /// 获取当前任务的上一个
        /// </summary>
        /// <returns>如果取到的任务是大任务那么就返回负值</returns>
        public int FindLast(out Task task)
        {
            // Mirror of FindNext walking backwards. When stepping into a task with subtasks it
            // returns that task's last subtask index (Count - 1), so a task with one subtask gives
            // 0 rather than -1.
            var allTasks = new List<Task>();
            foreach (var taskWithHeader in AllTaskList)
            {
                if (CollectionUtils.IsEmpty(taskWithHeader.Tasks))
                {
                    continue;
                }
                allTasks.AddRange(taskWithHeader.Tasks);
            }
            var count = allTasks.Count;
            if (count == 0)
            {
                task = null;
                return -1;
            }
            var subTaskCount = 0;
            var isFind = false;
            // Trace: A with 3 subtasks, followed by B working without subtasks, so A comes back
            // with 2. If subtask 0 of A is working, the loop breaks and the task before A is
            // returned.
            for (var i = count - 1; i >= 0; i--)
            {
                if (isFind)
                {
                    //这个是找到的上一个任务
                    task = allTasks[i];
                    return CollectionUtils.IsEmpty(task.subTaskList) ? -1 : (task.subTaskList.Count - 1);
                }
                subTaskCount = CollectionUtils.IsEmpty(allTasks[i].subTaskList) ? 0 : allTasks[i].subTaskList.Count;
                //如果子任务个数为0 或者是 1
                if (subTaskCount < 2)
                {
                    //正在工作,存在此任务进行下一个任务的查找
                    if (allTasks[i].IsWorking)
                    {
                        isFind = true;
                        if (i - 1 < 0)
                        {
                            continue;
                        }
                        task = allTasks[i - 1];
                        return CollectionUtils.IsEmpty(task.subTaskList) ? -1 : (task.subTaskList.Count - 1);
                    }
                    continue;
                }
                //判断子任务所有的的工作状态，有任意一个子任务正在进行那么就可以选定其他任务了
                for (var j = subTaskCount - 1; j >= 0; j--)
                {
                    if (!allTasks[i].subTaskList[j].IsWorking)
                    {
                        continue;
                    }
                    isFind = true;
                    if (j - 1 < 0)
                    {
                        break;
                    }
                    task = allTasks[i];
                    return j - 1;
                }
            }
            task = null;
            return -1;
        }
    }
}
