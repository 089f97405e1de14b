/*
 * Shared base for task panels. It turns a TeachTaskInfo into a task view created through
 * TeachTaskDeriveClassStorage and exposes that view's UI and a title for binding. Loaded
 * subscribes OnClose to both the task info and the view. A close from either of them, from a panel
 * command or from PartFinishClass therefore runs the same path: the view may cancel; otherwise the
 * view is disposed, and CloseEvent is raised and the panel disposed inside DispatcherUtils.Invoke.
 */
using AddinService.Enum.TeachTask;
using AddinService.EventHandler.Resource;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.Context;
using AddinService.Interface.Runtime;
using AddinService.Interface.TeachTask;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using RalmeNix.GlobalLanguage;
using RalmeNix.TeachTaskPlayer.Component;
using RalmeNix.TeachTaskPlayer.Service;
using MelroRex.LaunchUtils;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.TeachTaskPlayer.ViewModel.Panel
{
    public class TeachTaskPanelViewModelBase : PartBase, IFinishClassPart, IPart, IDisposable
    {
        /// <summary>
        /// Created in the constructor and used by InitITaskView to find and instantiate the view
        /// class for a task.
        /// </summary>
        protected readonly TeachTaskDeriveClassStorage TeachTaskDeriveClassStorage;

        protected TeachTaskInfo TeachTaskInfo;

        /// <summary>
        /// Held weakly, so the panel alone does not keep the view alive. If the target has been
        /// collected, OnClose skips Closing and Dispose but still raises CloseEvent.
        /// </summary>
        protected WeakReference TeachTaskView;

        private Visibility _titleVisibility;

        private string _title;

        private UserControl _teachtaskContent;

        /// <summary>
        /// Copied to each view created in Loaded, so it has to be set before Loaded runs.
        /// </summary>
        public string LayerKey { get; set; }

        public Visibility TitleVisibility
        {
            get { return _titleVisibility; }
            set
            {
                _titleVisibility = value;
                RaisePropertyChanged(() => TitleVisibility);
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        public UserControl TeachtaskContent
        {
            get { return _teachtaskContent; }
            set
            {
                _teachtaskContent = value;
                RaisePropertyChanged(() => TeachtaskContent);
            }
        }

        public event CloseEventHandler CloseEvent;

        public TeachTaskPanelViewModelBase()
        {
            // 实例化教学任务动态类仓储
            TeachTaskDeriveClassStorage = new TeachTaskDeriveClassStorage();
        }

        public virtual bool OnClose(object sender)
        {
            // 如果教学任务视图为空
            if (TeachTaskView == null)
            {
                return true;
            }
            CancelEventArgs cancelEventArgs = new CancelEventArgs();
            var taskview = TeachTaskView.Target as ITeachTaskView;
            if (taskview != null)
            {
                // The view can veto the close. If it sets Cancel, the method returns false and
                // nothing is disposed.
                taskview.Closing(sender, cancelEventArgs);
            }
            if (cancelEventArgs.Cancel)
            {
                return false;
            }
            if (taskview != null)
            {
                taskview.Dispose();
            }
            // 在界面线程中执行关闭
            DispatcherUtils.Invoke(delegate
            {
                if (CloseEvent != null)
                {
                    // 调用关闭面板事件
                    CloseEvent(this);
                }
                this.Dispose();
                return;
            });
            return true;
        }

        protected ITeachTaskView InitITaskView(TeachTaskInfo teachTaskInfo)
        {
            // 初始化视图
            // 获得动态类型
            string text;
            // GetDeriveClass picks the view type for the lookup info, and its text output is
            // ignored. A null type means no view, and the method returns null.
            var type = TeachTaskDeriveClassStorage.GetDeriveClass(teachTaskInfo, out text);
            if (type == null)
            {
                return null;
            }
            // The as cast gives null when the created instance does not implement ITeachTaskView.
            return TeachTaskDeriveClassStorage.GetInstance(type, out text) as ITeachTaskView;
        }

        protected void Loaded(TeachTaskInfo teachTaskInfo, string classId, int childIndex)
        {
            TeachTaskInfo = teachTaskInfo;
            // Lets the task info's owner close this panel through the same OnClose path as the
            // view and the commands.
            teachTaskInfo.CloseEvent += OnClose;
            // This lookup info carries only the show type, environment and model, with type
            // TeachTask. It selects the view class, while the full task data reaches the view
            // later through SetTeachTaskInfo.
            var taskView = new TeachTaskInfo
            {
                TeachTaskShowType = teachTaskInfo.TeachTaskShowType,
                TeachTaskUsageEnvironment = teachTaskInfo.TeachTaskUsageEnvironment,
                TeachTaskShowModel = teachTaskInfo.TeachTaskShowModel,
                TeachTaskType = TeachTaskType.TeachTask
            };
            // For Create, an empty TaskId gives the create title and any other TaskId the edit
            // title. Show types not listed here leave Title and TitleVisibility unchanged.
            switch (teachTaskInfo.TeachTaskShowType)
            {
                case TeachTaskShowType.Create:
                    if (string.IsNullOrEmpty(teachTaskInfo.TaskId))
                    {
                        Title = LanguageFactory.GetStringByKey("GlobalLanguage_CreateTask");
                    }
                    else
                    {
                        Title = LanguageFactory.GetStringByKey("TeachTaskPlayer_EditTask7");
                    }
                    TitleVisibility = Visibility.Visible;
                    break;
                case TeachTaskShowType.Browse:

                    Title = teachTaskInfo.TaskTitle;
                    // 按环境区分显示
                    if (teachTaskInfo.TeachTaskUsageEnvironment == TeachTaskUsageEnvironment.TeachCenter)
                    {
                        TitleVisibility = Visibility.Visible;
                    }
                    else
                    {
                        TitleVisibility = Visibility.Collapsed;
                    }
                    break;
                // CreateAndExecute_NoMinerNoScreen is this member under another name.
                // Outside Teach the title is left as it was and hidden.
                case TeachTaskShowType.CreateAndExecute:
                    if (teachTaskInfo.TeachTaskUsageEnvironment == TeachTaskUsageEnvironment.TeachCenter)
                    {
                        Title = teachTaskInfo.TaskTitle;
                        TitleVisibility = Visibility.Visible;
                    }
                    else
                    {
                        TitleVisibility = Visibility.Collapsed;
                    }
                    taskView.TeachTaskShowType = TeachTaskShowType.CreateAndExecute;
                    break;
            }

            // 获得实例
            var itask = this.InitITaskView(taskView);
            // If no view is found, TeachTaskView and TeachtaskContent keep their previous values,
            // and the view's close event is not hooked.
            if (itask != null)
            {
                // 设置元素
                itask.LayerKey = LayerKey;
                // 设置视图
                TeachTaskView = new WeakReference(itask);
                itask.CloseEvent += this.OnClose;
                // 设置教学任务数据
                itask.SetTeachTaskInfo(teachTaskInfo);
                itask.SetOpenChildIndex(childIndex);
                // An empty classId is not forwarded, so the view's class id is left as the view
                // set it.
                if (!string.IsNullOrEmpty(classId))
                {
                    itask.SetClassId(classId);
                }
                // 设置显示内容
                TeachtaskContent = itask.GetUIObject();
            }
        }

        #region ClassBase
        /// <summary>
        /// 优先级
        /// </summary>
        public AddinService.Enum.JobsPriority FinishClassPriority
        {
            // Fixed at Normal; the setter discards any value assigned to it.
            get { return AddinService.Enum.JobsPriority.Normal; }
            set { }
        }


        /// <summary>
        /// 下课
        /// </summary>
        /// <param name="context"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool PartFinishClass(IContext context, out string errorMessage)
        {
            // Finishing class closes the panel and always reports success with an empty message.
            // OnClose's result is ignored, so this holds even when the view cancels the close.
            OnClose(this);
            errorMessage = String.Empty;
            return true;
        }
        #endregion

    }
}
