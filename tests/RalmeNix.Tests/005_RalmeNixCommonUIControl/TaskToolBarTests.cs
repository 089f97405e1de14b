using System.Collections.Generic;
using System.Collections.ObjectModel;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessCommon;
using RalmeNix.CommonUIControl.Task;
using RalmeNix.JsonModel.Task.QueryTaskList;
using RalmeNix.Tests.BusinessLaunchCommon;
using Xunit;

namespace RalmeNix.Tests.CommonUIControl
{
    /// <summary>
    /// The teaching window's task bar (011 TeachTaskToolBar) steps to the last and next task with
    /// the view model's commands: through a task's subtasks first, then across tasks and sections.
    /// </summary>
    public class TaskToolBarTests
    {
        [Fact]
        public void LastAndNextStepThroughSubtasksThenAcrossSectionsAndStopAtTheEnds()
        {
            var vm = new TaskToolBarViewModel();
            vm.AllTaskList.Clear();
            var first = new Task { subTaskList = new ObservableCollection<SubTask> { new SubTask(), new SubTask() } };
            var second = new Task();
            vm.AllTaskList.Add(new TaskWithHeader { Tasks = new ObservableCollection<Task> { first } });
            vm.AllTaskList.Add(new TaskWithHeader { Tasks = new ObservableCollection<Task>() });
            vm.AllTaskList.Add(new TaskWithHeader { Tasks = new ObservableCollection<Task> { second } });
            Task picked;

            first.subTaskList[0].IsWorking = true;
            Assert.False(vm.GoLastCommand.CanExecute(null));
            Assert.Equal(1, vm.FindNext(out picked));
            Assert.Same(first, picked);

            first.subTaskList[0].IsWorking = false;
            first.subTaskList[1].IsWorking = true;
            Assert.Equal(-1, vm.FindNext(out picked));
            Assert.Same(second, picked);

            first.subTaskList[1].IsWorking = false;
            second.IsWorking = true;
            Assert.False(vm.GoNextCommand.CanExecute(null));
            Assert.True(vm.GoLastCommand.CanExecute(null));
            Assert.Equal(1, vm.FindLast(out picked));
            Assert.Same(first, picked);
            vm.FindNext(out picked);
            Assert.Null(picked);
        }

        [Fact]
        public void ARefreshWithoutASectionsTasksRemovesThatSectionAndChecksTheNextOne() => LaunchDomain.Run(() =>
        {
            BusinessLaunchCommonFactory.GetInstance().GetContextManager().UpdateContext(new LaunchContext());
            var vm = new TaskToolBarViewModel();
            vm.AllTaskList.Clear();
            vm.AllTaskList.Add(new TaskWithHeader { TaskType = TaskNavigationEnum.InClass, Tasks = new ObservableCollection<Task>() });
            vm.AllTaskList.Add(new TaskWithHeader { TaskType = TaskNavigationEnum.AfterClass, Tasks = new ObservableCollection<Task>() });
            vm.InitData(new List<Task> { new Task { courseTaskId = "1", sectionType = "1" }, new Task { courseTaskId = "2", sectionType = "3" } });
            Assert.True(vm.AllTaskList[0].IsChecked);

            vm.InitData(new List<Task> { new Task { courseTaskId = "2", sectionType = "3" } });

            var left = Assert.Single(vm.AllTaskList);
            Assert.Equal(TaskNavigationEnum.AfterClass, left.TaskType);
            Assert.True(left.IsChecked);
        });
    }
}
