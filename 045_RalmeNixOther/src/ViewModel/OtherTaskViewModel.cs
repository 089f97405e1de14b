/*
 * Backs the Other task view. It keeps the task and child task info passed in by the view. On
 * Loaded it asks the task player service for the child task's answer statistics view, configures
 * that view and exposes it through TaskRequireView for binding. Dispose releases that embedded
 * view.
 */
using AddinService.EventHandler.Resource;
using AddinService.Interface.TeachTask;
using AddinService.Model.TeachTask;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalmeNix.Other.ViewModel
{
  public class OtherTaskViewModel : ViewModelBase
  {
    #region 字段
    private TeachTaskInfo _teachTaskInfo = null;

    private TeachChildTaskInfo _teachChildTask = null;

    /// <summary>
    /// Holds the embedded child view, used both as a UserControl for binding and as an
    /// ITeachChildTaskView for disposal.
    /// </summary>
    private UserControl _taskRequireView = null;

    private ICommand _closeCommand = null;

    /// <summary>
    /// Starts Visible, and Loaded collapses it for WorkBook tasks.
    /// </summary>
    private Visibility notVisible = Visibility.Visible;
    #endregion

    #region 属性
    public string ClassId { get; set; }

    public UserControl TaskRequireView
    {
      get { return _taskRequireView; }
      set
      {
        _taskRequireView = value;
        RaisePropertyChanged("TaskRequireView");
      }
    }

    public ICommand CloseCommand
    {
      get
      {
        // Created on first read, so every binding gets the same command instance.
        if (_closeCommand == null)
          _closeCommand = new RelayCommand(CloseCommandExecute);
        return _closeCommand;
      }
    }

    private void CloseCommandExecute()
    {
      // Does nothing until task info has been set.
      if (_teachTaskInfo != null)
      {
        _teachTaskInfo.Close();
      }
    }

    public Visibility NotVisible
    {
      get { return notVisible; }
      set
      {
        notVisible = value;
        RaisePropertyChanged("NotVisible");
      }
    }

    #endregion

    #region 方法
    public void Loaded()
    {
      InitTaskRequireView();
      // Only the WorkBook show type collapses NotVisible. For any other type, or with no task
      // info, it stays Visible.
      if (_teachTaskInfo != null && _teachTaskInfo.TeachTaskShowType == AddinService.Enum.TeachTask.TeachTaskShowType.WorkBook)
      {
        NotVisible = Visibility.Collapsed;
      }
    }

    /// <summary>
    /// 初始化任务作答区域
    /// </summary>
    private void InitTaskRequireView()
    {
      // Both infos are needed: the child task type picks the view, and the task info supplies its
      // usage environment. Any missing piece along this chain leaves TaskRequireView as it was,
      // which is null on the first load.
      if (_teachTaskInfo == null || _teachChildTask == null)
        return;

      var taskPlayerServiceFactory = CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachTaskPlayer.ITeachTaskPlayerServiceFactory>();
      if (taskPlayerServiceFactory == null)
        return;

      var taskPlayerService = taskPlayerServiceFactory.GetTeachTaskViewService();
      if (taskPlayerService == null)
        return;

      // Asks for the AnswerStatisticsResult show type of the child's own task type, in the parent
      // task's usage environment.
      ITeachChildTaskView taskRequireView = taskPlayerService.GetChildView(_teachChildTask.TeachTaskType, AddinService.Enum.TeachTask.TeachTaskShowType.AnswerStatisticsResult, _teachTaskInfo.TeachTaskUsageEnvironment);
      if (taskRequireView == null)
        return;

      // The sub-view is configured before it is exposed. ClassId must already be set on this view
      // model, or null is passed on.
      taskRequireView.SetIsAnswerView(true);
      taskRequireView.SetClassId(ClassId);
      taskRequireView.SetTeachTaskInfo(_teachTaskInfo);
      taskRequireView.SetChildTaskInfo(_teachChildTask);
      // Assigning raises PropertyChanged, so bindings pick up the new sub-view.
      TaskRequireView = taskRequireView as UserControl;
    }

    public void SetTeachTaskInfo(TeachTaskInfo teachTaskInfo)
    {
      _teachTaskInfo = teachTaskInfo;
    }

    public void SetChildTaskInfo(TeachChildTaskInfo teachChildTaskInfo)
    {
      _teachChildTask = teachChildTaskInfo;
    }

    public override void Dispose()
    {
      // Base disposal runs first, then the sub-view is disposed and cleared.
      base.Dispose();

      DisposeTaskRequireView();
    }

    /// <summary>
    /// 销毁任务作答区域
    /// </summary>
    private void DisposeTaskRequireView()
    {
      if (TaskRequireView == null)
        return;

      // Cast back to reach Dispose. A UserControl that is not an ITeachChildTaskView is left in
      // place, undisposed.
      ITeachChildTaskView taskRequireView = TaskRequireView as ITeachChildTaskView;
      if (taskRequireView == null)
        return;

      taskRequireView.Dispose();
      // Clearing raises PropertyChanged, so bindings no longer refer to the disposed view.
      TaskRequireView = null;
    }
    #endregion
  }
}
