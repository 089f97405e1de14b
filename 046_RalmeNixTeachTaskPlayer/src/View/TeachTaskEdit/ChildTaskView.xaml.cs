/*
 * Code-behind for a WPF control that edits one child task. It switches the task type from a combo
 * box, asking for confirmation when the task already holds content. It accepts resources dropped
 * onto the control. It raises a bubbling edit event for the move-up, move-down and delete buttons.
 * On Loaded it subscribes to four application messenger messages keyed by this control, and
 * Dispose removes them. A drop runs in steps: a resource-reference message parks the object in
 * _objRef, a later application mouse-up schedules OnResourceDrop, and OnDrapResouce finally copies
 * the object and hands it to the ChildTaskViewModel.
 */
using System;
using System.Linq;
using System.Threading;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.CloudFile.getFileList;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TeachTaskPlayer.Args;
using RalmeNix.TeachTaskPlayer.Enum;
using RalmeNix.TeachTaskPlayer.Utils;
using RalmeNix.TeachTaskPlayer.ViewModel.TeachTaskEdit;
using MelroRex.LaunchUtils;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Enum.TeachTask;
using static AddinService.Interface.CoreService;
using AddinService.Interface.TeachTask;
using AddinService.Message;
using AddinService.Model.TeachTask;
using System;
using System.Windows;
using System.Windows.Controls;
using AddinService;
using AddinService.EventHandler.Resource;
using AddinService.Model.Resource;
using RalmeNix.Core.Interface.Message;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TeachTaskPlayer.Args;
using RalmeNix.TeachTaskPlayer.Enum;
using RalmeNix.TeachTaskPlayer.ViewModel.TeachTaskEdit;
using MelroRex.LaunchUtils;
using AddinService.Interface.TeachTask;
using AddinService.Model.TeachTask;

namespace RalmeNix.TeachTaskPlayer.View.TeachTaskEdit
{
    /// <summary>
    /// ChildTaskView.xaml 的交互逻辑
    /// </summary>
    public partial class ChildTaskView : UserControl,ITeachChildTaskView
    {
        /// <summary>
        /// Bubbling routed event whose handlers take TaskEditArgs, so an ancestor element can
        /// handle move and delete requests for this child task by its SortNumber.
        /// </summary>
        public static readonly RoutedEvent TaskEditRoutedEvent = EventManager.RegisterRoutedEvent(
           "TaskEditClick", RoutingStrategy.Bubble, typeof(EventHandler<TaskEditArgs>), typeof(ChildTaskView));

        /// <summary>
        /// CLR wrapper that attaches and detaches handlers on the routed event instead of keeping a
        /// delegate field.
        /// </summary>
        public event EventHandler<TaskEditArgs> TaskEditClick
        {
            add { this.AddHandler(TaskEditRoutedEvent, value); }
            remove { this.RemoveHandler(TaskEditRoutedEvent, value); }
        }

        /// <summary>
        /// Registered with empty PropertyMetadata, so no change callback runs when the value is
        /// set.
        /// </summary>
        public static readonly DependencyProperty TitleVisibilityProperty = DependencyProperty.Register(
            "TitleVisibility", typeof (Visibility), typeof (ChildTaskView),new PropertyMetadata());

        public Visibility TitleVisibility
        {
            get
            {
                // The getter returns Collapsed only when GetValue yields null; otherwise it casts
                // the stored value.
                object val = GetValue(TitleVisibilityProperty);
                if (val != null)
                {
                    return (Visibility)val;
                }
                return Visibility.Collapsed;
            }
            set
            {
                SetValue(TitleVisibilityProperty, value);
            }
        }

        

        /// <summary>
        /// Object from the most recent resource-reference message, held until a drop consumes it;
        /// each new message overwrites it, and OnDrapResouce clears it.
        /// </summary>
        private object _objRef = null;

        /// <summary>
        /// Set when a dropped cloud file has been sent off for referencing, so that only the reply
        /// to that request is accepted by OnCloudDiskResourceRef.
        /// </summary>
        private bool _isWaitforRefToowenCloudResource = false;

        public ChildTaskView()
        {
            InitializeComponent();
        }

        private void CbType_ContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
            
        }

        /// <summary>
        /// Any selection change that arrives before Loaded is ignored, as is one with no current
        /// task, an empty selection, or the task's existing type. Only then does it decide whether
        /// confirmation is needed before SelectedTypeChanged applies the new type.
        /// </summary>
        private void CbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as UIResources.Controls.AiComboBox;
            if (comboBox == null)
            {
                return;
            }
            var viewModel = DataContext as ChildTaskViewModel;
            if (viewModel == null)
            {
                return;
            }
            if (!_isLoaded)
            {
                return;
            }
            if (viewModel.CurrentTeachChildTaskInfo == null)
            {
                return;
            }
            string select = comboBox.SelectedValue as string;
            if (string.IsNullOrEmpty(select))
            {
                return;
            }
            // The combo box shows localized names, so the string is parsed with the Chinese
            // mapping when the current language is zh_CN and with the English mapping otherwise.
            TeachTaskType selectedTaskType = BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == global::AddinService.Enum.LanguageType.zh_CN ? select.StringToEnum<TeachTaskType>() : select.EnglishStringToEnum<TeachTaskType>();
            if (selectedTaskType == viewModel.CurrentTeachChildTaskInfo.TeachTaskType)
            {
                return;
            }
            // Confirmation is asked only when the task already has at least one resource, paper or
            // video and the view model's title is visible; an empty task switches type without
            // prompting.
            if ((viewModel.CurrentTeachChildTaskInfo.Resources.Count > 0
                || viewModel.CurrentTeachChildTaskInfo.Papers.Count > 0
                || viewModel.CurrentTeachChildTaskInfo.Videos.Count > 0)
                && viewModel.TitleVisibility == Visibility.Visible)
            {
                if (MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TeachTaskPlayer_ConfirmSwitchType"),
                                           UIResources.Enums.MsgButton.OkCancel,
                                           LanguageFactory.LanguageKeys.GlobalLanguage_Prompt) == UIResources.Enums.MsgResult.Cancel)
                {
                    // On Cancel, SelectedType is set back to the display name of the task's
                    // current type, and the change is not applied.
                    viewModel.SelectedType = viewModel.CurrentTeachChildTaskInfo.TeachTaskType.GetTeachTaskNameByTeachTaskType();
                    return;
                }
            }
            viewModel.SelectedTypeChanged();
        }

        
        
        /// <summary>
        /// Tests whether the mouse is over this control, comparing in screen coordinates. It
        /// returns false when the control has no presentation source, because PointToScreen cannot
        /// be used then.
        /// </summary>
        private bool IsDragReceiveRange()
        {
            if (PresentationSource.FromVisual(this) == null)
            {
                return false;
            }
           
            var point = Mouse.GetPosition(this);
            point = PointToScreen(point);
            Point opoint = PointToScreen(new Point(0, 0));
            // PointToScreen gives device pixels, so the logical size is scaled by the system DPI
            // factor and reduced by one. For example, a width of 200 at a factor of 1.5 gives 299.
            var rect = new Size(ActualWidth * UIResources.UIHelper.VisualHelper.SystemDpiSize - 1, ActualHeight * UIResources.UIHelper.VisualHelper.SystemDpiSize - 1);
            var r = new Rect(opoint, rect);
            if (r.Contains(point))
            {
               return true;
            }
            return false;
        }


        /// <summary>
        /// Runs on the UI thread and quits unless the resource center allows dragging into this
        /// window, the pointer is inside the control, and a referenced object is pending.
        /// </summary>
        private void OnResourceDrop()
        {
            DispatcherUtils.Invoke(() =>
            {
               
                if(!ResourceCenterFactory.ResourceCenterService.CanDragResource(Window.GetWindow(this)))
                {
                    return;
                }
                if (!IsDragReceiveRange())
                {
                    return;
                }
                if (_objRef == null)
                {
                    return;
                }
                
                // A cloud-disk file is not added directly. A reference request is sent, and the
                // result comes back through the cloud-disk reference message to
                // OnCloudDiskResourceRef.
                if (_objRef is CloudFileInfo)
                {
                    _isWaitforRefToowenCloudResource = true;
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(CloudDiskMsg.MSG_CLOUDDISKFILEDOREF, _objRef);
                }
                else
                {
                    OnDrapResouce();
                }
            });
        }

        /// <summary>
        /// Set at the end of the Loaded handler; until then, type selection changes are ignored.
        /// </summary>
        private bool _isLoaded;

        /// <summary>
        /// Gives the view model a window service built from this control, then registers the four
        /// messenger handlers. _isLoaded is set last, after all registrations.
        /// </summary>
        private void ChildTaskView_OnLoaded(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as ChildTaskViewModel;
            if (viewModel != null)
            {
                viewModel.OwnWindowService = new GetOwnWindowService(this);
            }
            IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
            messangerService.GetMessanger().Register<object>(SystemMsg.MSG_RESOURCEREF, OnResourceRef, this);
            messangerService.GetMessanger().Register<object>(CloudDiskMsg.MSG_REFCLOUDDISKFILE,OnCloudDiskResourceRef,this);
            messangerService.GetMessanger().Register(SystemMsg.MSG_APPMOUSEUP, OnMouseUp, this);
            messangerService.GetMessanger().Register<resource>(SystemMsg.MSG_EDITRESOURCE, OnEditResorce, this);
            _isLoaded = true;
        }

        /// <summary>
        /// Forwards an edited resource so the view model can refresh its copy of it.
        /// </summary>
        private void OnEditResorce(resource obj)
        {
            var viewModel = DataContext as ChildTaskViewModel;
            if (viewModel != null)
            {
                viewModel.RefreshResource(obj);
            }
        }

        /// <summary>
        /// Application-wide mouse-up is taken as the moment a drag may have ended. A hidden control
        /// ignores it, and a visible one defers the drop check by 10 ms using a one-shot timer.
        /// </summary>
        private void OnMouseUp()
        {
            if (Visibility != Visibility.Visible)
            {
                return;
            }
            var time = new System.Timers.Timer(10);
            time.Elapsed += (object tm, System.Timers.ElapsedEventArgs args) =>
            {
                // The handler acts only for the timer it was attached to.
                if (tm != time)
                {
                    return;
                }
                time.Stop();
                // Elapsed is raised off the UI thread, so OnResourceDrop is marshalled back
                // through DispatcherUtils.
                DispatcherUtils.Invoke(OnResourceDrop);
            };
            time.AutoReset = false;
            time.Enabled = true;
        }




        private void OnResourceRef(object obj)
        {
            _objRef = obj;
        }

        /// <summary>
        /// Accepts only a resource object, and only while a cloud-file reference request is
        /// outstanding. It clears that flag before adding, so a second reply is ignored.
        /// </summary>
        private void OnCloudDiskResourceRef(object obj)
        {
            if (!(obj is resource))
            {
                return;
            }
            if (!_isWaitforRefToowenCloudResource)
            {
                return;
            }
            _isWaitforRefToowenCloudResource = false;
            _objRef = obj;
            OnDrapResouce();
        }

        /// <summary>
        /// Takes the pending object and clears _objRef first, so each reference is consumed once.
        /// It then works on the result of Copy() and stops silently if that is null.
        /// </summary>
        private void OnDrapResouce()
        {
            if (_objRef == null)
            {
                return;
            }
            object refObj = _objRef;
            _objRef = null;
            object obj = refObj.Copy();
            if (obj == null)
            {
                return;
            }
            // Resources are added to the view model with AddResources(re, true). Any other type
            // only shows a "resource type not supported" message.
            if (obj is resource)
            {
                resource re = obj as resource;
                DispatcherUtils.Invoke(() =>
                {
                    var viewModel = DataContext as ChildTaskViewModel;
                    if (viewModel != null)
                    {
                        viewModel.AddResources(re, true);
                    }
                });
                return;
            }
            DispatcherUtils.Invoke( () =>
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ResourceTypeNotSupported"),
                                                  LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"),
                                                  UIResources.Enums.ShowModes.Simple);
            });
        }



        /// <summary>
        /// Raises the edit event with EditType Up. SortNumber keeps its default when the
        /// DataContext is not a ChildTaskViewModel.
        /// </summary>
        private void BtnUp_OnClick(object sender, RoutedEventArgs e)
        {
            TaskEditArgs args = new TaskEditArgs();
            args.EditType = TeachTaskEditType.Up;
            var viewModel = DataContext as ChildTaskViewModel;
            if (viewModel != null)
            {
                args.SortNumber = viewModel.CurrentTeachChildTaskInfo.SortNumber;
            }
            args.RoutedEvent = TaskEditRoutedEvent;
            RaiseEvent(args);
        }

        /// <summary>
        /// Same as the Up handler but with EditType Down.
        /// </summary>
        private void BtnDown_OnClick(object sender, RoutedEventArgs e)
        {
            TaskEditArgs args = new TaskEditArgs();
            args.EditType = TeachTaskEditType.Down;
            var viewModel = DataContext as ChildTaskViewModel;
            if (viewModel != null)
            {
                args.SortNumber = viewModel.CurrentTeachChildTaskInfo.SortNumber;
            }
            args.RoutedEvent = TaskEditRoutedEvent;
            RaiseEvent(args);
        }

        /// <summary>
        /// Same pattern with EditType Delete; removing the task is left to whoever handles the
        /// routed event.
        /// </summary>
        private void BtnDelete_OnClick(object sender, RoutedEventArgs e)
        {
            TaskEditArgs args = new TaskEditArgs();
            args.EditType = TeachTaskEditType.Delete;
            var viewModel = DataContext as ChildTaskViewModel;
            if (viewModel != null)
            {
                args.SortNumber = viewModel.CurrentTeachChildTaskInfo.SortNumber;
            }
            args.RoutedEvent = TaskEditRoutedEvent;
            RaiseEvent(args);
        }

        /// <summary>
        /// Undoes the four messenger registrations made in the Loaded handler, using the same
        /// message keys and this control as the recipient.
        /// </summary>
        public void Dispose()
        {
            IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
            messangerService.GetMessanger().UnRegister(SystemMsg.MSG_RESOURCEREF, this);
            messangerService.GetMessanger().UnRegister(CloudDiskMsg.MSG_REFCLOUDDISKFILE, this);
            messangerService.GetMessanger().UnRegister(SystemMsg.MSG_APPMOUSEUP, this);
            messangerService.GetMessanger().UnRegister(SystemMsg.MSG_EDITRESOURCE, this);
        }




        /// <summary>
        /// Empty body; calling it has no effect on the control.
        /// </summary>
        public void SetTeachTaskInfo(TeachTaskInfo teachTaskInfo)
        {

        }

        public void SetChildTaskInfo(TeachChildTaskInfo teachChildTaskInfo)
        {
            
        }

        #region Implementation of ITeachChildTaskView

        /// <summary>
        /// The control itself is the UI object returned to callers of the interface.
        /// </summary>
        public UserControl GetUIObject()
        {
            return this;
        }

        public void SetClassId(string classId)
        {
            
        }

        public void SetIsAnswerView(bool isAnswerView = false)
        {
        }

        #endregion

        #region Implementation of IResourceBase

        public event CloseEventHandler CloseEvent;
        public string LayerKey { get; set; }
        public void Closing(object sender, CancelEventArgs e)
        {
        }

        #endregion
    }
}
