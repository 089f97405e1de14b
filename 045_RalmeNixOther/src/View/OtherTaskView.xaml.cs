/*
 * Hosts the Other child task as a WPF control. It keeps its view model as the DataContext and
 * passes the host's task info, child task info and class id on to it. Once the control is loaded,
 * it asks the view model to build the embedded answer view. Those setters must run before Loaded
 * fires, because the view model builds nothing without task info.
 */
using AddinService.Attributes.TeachTask;
using AddinService.Enum.TeachTask;
using AddinService.EventHandler.Resource;
using AddinService.Interface.TeachTask;
using AddinService.Model.TeachTask;
using RalmeNix.Other.ViewModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.Other.View
{
  /// <summary>
  /// OtherTaskView.xaml 的交互逻辑
  /// </summary>
  // 046 TeachTaskResultViewModel opens a child task's result as Single, in the environment and show model of its task.
  [TeachTaskContract(TeachTaskType.Other, TeachTaskShowType.Single, TeachTaskUsageEnvironment.PrepareCenter)]
  [TeachTaskContract(TeachTaskType.Other, TeachTaskShowType.Single, TeachTaskUsageEnvironment.TeachCenter)]
  [TeachTaskContract(TeachTaskType.Other, TeachTaskShowType.Single, TeachTaskUsageEnvironment.TeachCenter, TeachTaskShowModel.OnlyShowResource)]
  public partial class OtherTaskView : UserControl, ITeachChildTaskView
  {
    public OtherTaskView()
    {
      InitializeComponent();

      // The setter stores the view model in DataContext and the getter reads it back from there.
      // Replacing DataContext elsewhere would make ViewModel null or a different object.
      ViewModel = new OtherTaskViewModel();

      // The sub-view is built on Loaded rather than here, because the task infos and class id can
      // only be set after the constructor returns.
      Loaded += OtherTaskView_Loaded;
    }

    private void OtherTaskView_Loaded(object sender, RoutedEventArgs e)
    {
      ViewModel.Loaded();
    }

    public OtherTaskViewModel ViewModel
    {
      get
      {
        // as yields null when DataContext holds something else, which the null checks below guard
        // against.
        return this.DataContext as OtherTaskViewModel;
      }
      set
      {
        this.DataContext = value;
      }
    }

    public void SetTeachTaskInfo(TeachTaskInfo teachTaskInfo)
    {
      if (ViewModel != null)
      {
        ViewModel.SetTeachTaskInfo(teachTaskInfo);
      }
    }

    public void SetChildTaskInfo(TeachChildTaskInfo teachChildTaskInfo)
    {
      if (ViewModel != null)
      {
        ViewModel.SetChildTaskInfo(teachChildTaskInfo);
      }
    }

    public UserControl GetUIObject()
    {
      return this;
    }

    public void SetClassId(string classId)
    {
      // Unlike the setters above, this has no null check. The class id only reaches the sub-view
      // if it is set before Loaded.
      ViewModel.ClassId = classId;
    }

    public void SetIsAnswerView(bool isAnswerView = false)
    {
      // 本界面未使用到
    }

    #region 需要的公有属性/方法/事件
    public string LayerKey { get; set; }

    public event CloseEventHandler CloseEvent;

    public void Closing(object sender, CancelEventArgs e)
    {
    }

    /// <summary>
    /// Disposes the view model, which in turn disposes its embedded sub-view.
    /// </summary>
    public void Dispose()
    {
      if (ViewModel != null)
      {
        ViewModel.Dispose();
      }
    }
    #endregion
  }
}
