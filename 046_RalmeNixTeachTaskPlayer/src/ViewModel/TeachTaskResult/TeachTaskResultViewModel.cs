/*
 * Drives the task result page: it holds the current teach task and the selected child task, and
 * shows one child result view at a time. SetTeachTaskInfo is the entry point; it picks the child
 * task, calls SelecedChildTaskInfoChanged to build its view, then sets the list visibility flags.
 * That method resolves a view type through TeachTaskDeriveClassStorage from a throwaway
 * TeachTaskInfo, configures the instance and publishes it as ChildTaskResultView. Closing asks the
 * current child view whether closing may go ahead, and Dispose disposes it.
 */
using System;
using RalmeNix.TeachTaskPlayer.Component;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using AddinService.Enum.TeachTask;
using AddinService.Interface.TeachTask;
using AddinService.Model.TeachTask;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalmeNix.TeachTaskPlayer.ViewModel.TeachTaskResult
{
    /// <summary>
    /// 教学任务结果页的ViewModel
    /// </summary>
    public class TeachTaskResultViewModel : ViewModelBase
    {
        /// <summary>
        /// Created once in the constructor and used for every child view lookup, both to find the
        /// type and to create the instance.
        /// </summary>
        protected readonly TeachTaskDeriveClassStorage TeachTaskDeriveClassStorage;
        /// <summary>
        /// Copied onto each child view when it is created, so setting it later does not change a
        /// view already shown.
        /// </summary>
        public string LayerKey { get; set; }

        public TeachTaskResultViewModel()
        {
            TeachTaskDeriveClassStorage = new TeachTaskDeriveClassStorage();
        }

        #region 属性字段

        private UserControl _childTaskResultView;
        /// <summary>
        /// 子任务结果试图
        /// </summary>
        public UserControl ChildTaskResultView
        {
            get { return _childTaskResultView; }
            set
            {
                _childTaskResultView = value;
                RaisePropertyChanged("ChildTaskResultView");
            }
        }

        private TeachTaskInfo _currentTeachTaskInfo;
        /// <summary>
        /// 当前的教学任务
        /// </summary>
        public TeachTaskInfo CurrentTeachTaskInfo
        {
            get { return _currentTeachTaskInfo; }
            set
            {
                _currentTeachTaskInfo = value;
                RaisePropertyChanged("CurrentTeachTaskInfo");
            }
        }

        private bool _isShowList;
        /// <summary>
        /// 是否显示任务列表。按照要求，
        /// 1、进入习题任务&讨论题任务，不显示任务列表。
        /// 2、当任务结果界面是「你拍我猜结果」时，不显示
        /// 3、其他情况显示
        /// </summary>
        public bool IsShowList
        {
            get { return _isShowList; }
            set
            {
                _isShowList = value;
                RaisePropertyChanged("IsShowList");
            }
        }

        private TeachChildTaskInfo _selecedChildTaskInfo;
        /// <summary>
        /// 当前选中的子任务
        /// </summary>
        public TeachChildTaskInfo SelecedChildTaskInfo
        {
            get { return _selecedChildTaskInfo; }
            set
            {
                _selecedChildTaskInfo = value;
                RaisePropertyChanged("SelecedChildTaskInfo");
            }
        }

        /// <summary>
        /// The expand and collapse commands change only this flag; IsShowList is decided in
        /// SetTeachTaskInfo.
        /// </summary>
        private bool _isShowTaskList;
        /// <summary>
        /// 是否显示任务列表listbox
        /// </summary>
        public bool IsShowTaskList
        {
            get { return _isShowTaskList; }
            set
            {
                _isShowTaskList = value;
                RaisePropertyChanged("IsShowTaskList");
            }
        }

        private bool _isOnlyOneChildTask;

        /// <summary>
        /// 是否仅仅只有一个子任务
        /// </summary>
        public bool IsOnlyOneChildTask
        {
            get { return _isOnlyOneChildTask; }
            set
            {
                _isOnlyOneChildTask = value;
                RaisePropertyChanged("IsOnlyOneChildTask");
            }
        }
        #endregion

        #region ICommand

        private ICommand _collapseTaskCommand;

        /// <summary>
        /// 点击“x”命令
        /// </summary>
        public ICommand CollapseTaskCommand
        {
            get
            {
                // Built lazily, so each read returns the same command instance.
                return _collapseTaskCommand ?? (_collapseTaskCommand =
                                                new RelayCommand(CollapseTaskCommand_Execute));
            }
        }

        private ICommand _expandTaskCommand;

        /// <summary>
        /// 全屏按钮命令
        /// </summary>
        public ICommand ExpandTaskCommand
        {
            get
            {
                return _expandTaskCommand ?? (_expandTaskCommand =
                                              new RelayCommand(ExpandTaskCommand_Execute));
            }
        }

        #endregion

        #region 方法


        private void ExpandTaskCommand_Execute()
        {
            IsShowTaskList = true;
        }

        private void CollapseTaskCommand_Execute()
        {
            IsShowTaskList = false;
        }

        /// <summary>
        /// 通过反射获取子任务试图
        /// </summary>
        /// <param name="teachTaskInfo"></param>
        /// <returns></returns>
        private ITeachChildTaskView InitITeachChildTaskView(TeachTaskInfo teachTaskInfo)
        {
            // The current child view is disposed before the new type is resolved, even if no new
            // view can be created.
            DisposeChildTaskResultView();
            string errorInfo;
            // The error text is not used; an unresolved type just yields null.
            Type deriveType = TeachTaskDeriveClassStorage.GetDeriveClass(teachTaskInfo, out errorInfo);
            if (deriveType == null)
            {
                return null;
            }

            object obj = TeachTaskDeriveClassStorage.GetInstance(deriveType, out errorInfo);

            // The as cast yields null when the created object does not implement
            // ITeachChildTaskView.
            return obj as ITeachChildTaskView;
        }
        /// <summary>
        /// 关闭子任务结果入口试图
        /// </summary>
        private void DisposeChildTaskResultView()
        {
            if (ChildTaskResultView == null)
            {
                return;
            }
            // Only a control that implements ITeachChildTaskView is disposed; any other content is
            // left as it is.
            var childTaskView = ChildTaskResultView as ITeachChildTaskView;
            if (childTaskView == null)
            {
                return;
            }
            childTaskView.Dispose();
        }

        /// <summary>
        /// 教学任务面板传递过来的信息
        /// </summary>
        /// <param name="currentTeachTaskInfo"></param>
        /// <param name="classId"> </param>
        /// <param name="childTaskIndex"></param>
        public void SetTeachTaskInfo(TeachTaskInfo currentTeachTaskInfo, string classId, int childTaskIndex)
        {
            CurrentTeachTaskInfo = currentTeachTaskInfo;

            //默认列表是显示的
            IsShowList = true;
            // Both flags start out true; with no child tasks the method returns here and they stay
            // true, no child view is built and IsOnlyOneChildTask is not changed.
            IsShowTaskList = true;
            if (currentTeachTaskInfo.TeachChildTaskInfos.Count == 0)
            {
                return;
            }
            TeachChildTaskInfo currentTeachChildInfo = currentTeachTaskInfo.TeachChildTaskInfos[0];

            if (currentTeachTaskInfo.TeachChildTaskInfos.Count == 1) //如果只有一个任务
            {
                // A lone child task takes the parent task's title, which changes the shared child
                // object itself.
                currentTeachChildInfo.Title = currentTeachTaskInfo.TaskTitle;
            }

            IsOnlyOneChildTask = CurrentTeachTaskInfo.TeachChildTaskInfos.Count == 1;

            // Child tasks are shown expanded only when there are two or more.
            CurrentTeachTaskInfo.IsChildExpanded = !IsOnlyOneChildTask;
            //设置选中的子任务
            if (currentTeachTaskInfo.TeachChildTaskInfos.Count - 1 >= childTaskIndex)
            {
                // An in-range index is used as given, for example Count 3 with index 2 selects the
                // third child; index 3 fails the check and falls back to the first child.
                SelecedChildTaskInfo = currentTeachTaskInfo.TeachChildTaskInfos[childTaskIndex];
            }
            else
            {
                SelecedChildTaskInfo = currentTeachChildInfo;
            }

            //显示子任务结果页
            SelecedChildTaskInfoChanged(classId, SelecedChildTaskInfo);

            //根据任务类型和任务显示方式选择是否显示列表
            if (currentTeachTaskInfo.TeachTaskShowType == TeachTaskShowType.ChooseAndGuess ||
                CurrentTeachTaskInfo.TeachTaskUsageEnvironment == TeachTaskUsageEnvironment.ElectronicBook)
            {
                // The choose-and-guess show type or the electronic book environment hides the
                // list; any other case shows it.
                IsShowList = false;
            }
            else
            {
                IsShowList = true;
            }

            //默认的任务列表收缩显示
            IsShowTaskList = false;
        }

        /// <summary>
        ///切换子任务的处理
        /// </summary>
        /// <param name="childTask"></param>
        public void SelecedChildTaskInfoChanged(string classId, TeachChildTaskInfo childTask)
        {
            if (childTask == null)
            {
                return;
            }
            // This host object exists only as a lookup key: it carries the child's task type, a
            // Single show type and the parent's show model and usage environment.
            var host = new TeachTaskInfo();
            host.TeachTaskType = childTask.TeachTaskType;
            host.TeachTaskShowType = TeachTaskShowType.Single;
            host.TeachTaskShowModel = CurrentTeachTaskInfo.TeachTaskShowModel;
            host.TeachTaskUsageEnvironment = CurrentTeachTaskInfo.TeachTaskUsageEnvironment;

            // omr沙场模块下的子任务查看答案功能，不可以查看试卷，需要处理
            if (childTask.TeachTaskType == TeachTaskType.OMR && childTask.SecondTeachTaskType == "19")
            {
                // Only the lookup key changes here; the CurrentTeachTaskInfo passed to the view
                // keeps its own show model.
                host.TeachTaskShowModel = TeachTaskShowModel.Single;
            }
            var childTaskView = InitITeachChildTaskView(host);
            if (childTaskView == null)
            {
                return;
            }
            // The view gets the class id, layer key, parent task and child task, and
            // SetIsAnswerView(true) marks it as a result view.
            childTaskView.SetClassId(classId);
            childTaskView.LayerKey = LayerKey;
            childTaskView.SetTeachTaskInfo(CurrentTeachTaskInfo);
            childTaskView.SetChildTaskInfo(childTask);
            childTaskView.SetIsAnswerView(true);
            var userControl = childTaskView as UserControl;
            // A view that is not a UserControl is dropped, and ChildTaskResultView keeps its
            // previous value.
            if (userControl == null)
            {
                return;
            }
            ChildTaskResultView = userControl;
        }

        /// <summary>
        /// 关闭界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Closing(object sender, CancelEventArgs e)
        {
            if (ChildTaskResultView == null)
            {
                return;
            }
            var childTask = ChildTaskResultView as ITeachChildTaskView;

            if (childTask == null)
            {
                return;
            }
            // A fresh CancelEventArgs keeps the child's answer separate; e.Cancel is only ever set
            // to true here and never cleared.
            var cancelEventArgs = new CancelEventArgs();
            childTask.Closing(this, cancelEventArgs);
            if (cancelEventArgs.Cancel)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The base view model is disposed first, then the current child result view.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            DisposeChildTaskResultView();
        }
        #endregion
    }
}
