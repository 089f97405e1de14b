/*
 * Hosts the editor for creating or editing a teaching task, with a TeachTaskEditViewModel bound as
 * DataContext and a resource search panel from the resource center. On Loaded it wires up the
 * owning window and puts the search view into ContentControlResourceCenter through its own
 * IResourceFloatPanelService implementation. It then calls the view model's Loaded, and marks the
 * view model active once the parent window has rendered. Class checkbox clicks, task type clicks
 * and child task edit events go to the view model. Closing offers to save unsaved changes, and
 * Dispose tears down the panel, the child views, the window subscription and the view model.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using AddinService.Enum.ResourceCenter;
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourceCenter;
using AddinService.Interface.TeachTask;
using AddinService.Model.ResourceCenter;
using AddinService.Model.TeachTask;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TeachTaskPlayer.Args;
using RalmeNix.TeachTaskPlayer.Model;
using RalmeNix.TeachTaskPlayer.Service;
using RalmeNix.TeachTaskPlayer.ViewModel.TeachTaskEdit;
using RalmeNix.UIResources;
using RalmeNix.UIResources.Converters;
using RalmeNix.UIResources.UIHelper;
using AddinService.Attributes.TeachTask;
using AddinService.Enum.TeachTask;

namespace RalmeNix.TeachTaskPlayer.View.TeachTaskEdit
{
    /// <summary>
    /// TeachTaskEditView.xaml 的交互逻辑
    /// </summary>
    [TeachTaskContract(TeachTaskType.TeachTask, TeachTaskShowType.Edit, TeachTaskUsageEnvironment.PrepareCenter)] // 029 TaskListViewModel: new and edited tasks of the lesson package
    [TeachTaskContract(TeachTaskType.TeachTask, TeachTaskShowType.Create, TeachTaskUsageEnvironment.PrepareCenter)] // 046 TeachTaskBrowseViewModel: Edit from the browser
    public partial class TeachTaskEditView : UserControl, ITeachTaskView, IResourceFloatPanelService
    {
        #region Members

        /// <summary>
        /// Created in the constructor and bound as DataContext; the event handlers and Closing
        /// forward to it.
        /// </summary>
        private readonly TeachTaskEditViewModel _teachTaskEditViewModel;

        #endregion

        #region Constructor

        public TeachTaskEditView()
        {
            InitializeComponent();
            _teachTaskEditViewModel = new TeachTaskEditViewModel();
            DataContext = _teachTaskEditViewModel;
        }

        #endregion

        #region Events Handler

        private void TeachTaskEditView_OnLoaded(object sender, RoutedEventArgs e)
        {
            _teachTaskEditViewModel.OwnWindowService = new GetOwnWindowService(this);
            // ParentWindow is kept so that the ContentRendered subscription below can be removed
            // again in Dispose.
            ParentWindow = _teachTaskEditViewModel.OwnWindowService.GetOwnWindow();

            var resourceCenterService = AddinService.Interface.CoreService.ResourceCenterFactory.ResourceCenterService;
            // The view registers itself as the resource center's content panel and places the
            // search view into its own content control through SetPanel.
            var resourceView = resourceCenterService.GetResourceSearchView(
                ResourceCenterJoint.JointVideoHistoryResVideoDetailResLibra, null);
            resourceCenterService.SetResourceContentPanel(this);
            SetPanel(resourceView);

            _teachTaskEditViewModel.Loaded();

            // Without an owning window, the view model's SetActive is never called.
            if (ParentWindow != null)
            {
                ParentWindow.ContentRendered += ParentWindow_ContentRendered;
            }
        }

        /// <summary>
        /// ContentRendered fires after the window first renders, which is later than the Loaded
        /// work above.
        /// </summary>
        private void ParentWindow_ContentRendered(object sender, EventArgs e)
        {
            _teachTaskEditViewModel.SetActive();
        }

        private void CbClass_Click(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            if (checkbox == null)
            {
                return;
            }

            _teachTaskEditViewModel.ClassSelectedChanged();
        }

        /// <summary>
        /// Stops a second click from clearing the task type. Checking an option reports it to the
        /// view model, while unchecking it sets IsSelected back to true, so the clicked option
        /// stays selected.
        /// </summary>
        private void RbTaskType_Click(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            if (checkbox == null)
            {
                return;
            }

            var taskTypeSelecteModel = checkbox.DataContext as TeachTaskTypeSelecteModel;
            if (taskTypeSelecteModel == null)
            {
                return;
            }

            if (taskTypeSelecteModel.IsSelected)
            {
                _teachTaskEditViewModel.TeachTaskTypeSelected(taskTypeSelecteModel);
            }
            else
            {
                taskTypeSelecteModel.IsSelected = true;
            }
        }

        /// <summary>
        /// Passes the kind of edit and the child's sort number from a child task view on to the
        /// view model.
        /// </summary>
        private void ChildTaskView_OnTaskEditClick(object sender, TaskEditArgs eventArgs)
        {
            if (eventArgs == null)
            {
                return;
            }
            _teachTaskEditViewModel.TaskSortChanged(eventArgs.EditType, eventArgs.SortNumber);
        }

        #endregion

        #region Implementation of ITeachTaskView

        public void SetTeachTaskInfo(TeachTaskInfo teachTaskInfo)
        {
            _teachTaskEditViewModel.SetTeachTaskInfo(teachTaskInfo);
        }

        public void SetOpenChildIndex(int index)
        { }

        public void SetClassId(string classId)
        { }

        public UserControl GetUIObject()
        {
            return this;
        }

        #endregion

        #region Implementation of ITeachTaskBase

        public event CloseEventHandler CloseEvent;

        public string LayerKey { get; set; }

        /// <summary>
        /// In EventMaintenance the editor closes at once. Otherwise, with no changes it closes;
        /// with changes the user is asked, and Yes closes only if Save returns true, No closes
        /// without saving, and Cancel keeps the editor open.
        /// </summary>
        public void Closing(object sender, CancelEventArgs e)
        {
            if (ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.EventMaintenance)
            {
                e.Cancel = false;
                return;
            }
            if (_teachTaskEditViewModel.CheckIsModify())
            {
                var result = BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(
                    GlobalLanguage.LanguageFactory.GetStringByKey("TeachTaskPlayer_ConfirmSaveCurrentEdit"),
                    UIResources.Enums.MsgButton.SaveButton,
                    GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"),
                    UIResources.Enums.ShowModes.Dialog);
                // A result other than Yes, No or Cancel leaves e.Cancel unchanged.
                if (result == UIResources.Enums.MsgResult.Yes)
                {
                    if (_teachTaskEditViewModel.Save())
                    {
                        e.Cancel = false;
                    }
                    else
                    {
                        // A failed save keeps the editor open, so the edits stay in place.
                        e.Cancel = true;
                    }
                }
                else if (result == UIResources.Enums.MsgResult.No)
                {
                    e.Cancel = false;
                }
                else if (result == UIResources.Enums.MsgResult.Cancel)
                {
                    e.Cancel = true;
                }
            }
            else
            {
                e.Cancel = false;
            }
        }

        /// <summary>
        /// Clears the panel content and raises CloseResourcePanel, then disposes each ChildTaskView
        /// that VisualHelper returns, detaches the window handler, and disposes the view model
        /// last.
        /// </summary>
        public void Dispose()
        {
            ContentControlResourceCenter.Content = null;
            if (CloseResourcePanel != null)
            {
                CloseResourcePanel(this);
            }
            var childTaskViews = VisualHelper.GetChildObjects<ChildTaskView>(this);
            if (childTaskViews != null)
            {
                foreach (var childTaskView in childTaskViews)
                {
                    childTaskView.Dispose();
                }
            }
            if (ParentWindow != null)
            {
                // Detaching stops the window from calling SetActive on the view model after it has
                // been disposed.
                ParentWindow.ContentRendered -= ParentWindow_ContentRendered;
            }
            _teachTaskEditViewModel.Dispose();
        }

        #endregion

        #region Implementation of IResourceFloatPanelService

        /// <summary>
        /// Replaces any earlier content, so one panel is shown at a time.
        /// </summary>
        public void SetPanel(UserControl control)
        {
            ContentControlResourceCenter.Content = control;
        }

        public event CloseEventHandler CloseResourcePanel;

        public ResourcePanelStatus PanelStatus { get; set; }
        public Window ParentWindow { get; set; }
        public bool DisplayCloseButton { get; set; }

        public ResourceCenterJoint ResourceCenterJoint { get; set; }

        public string LastUseFirstTableItem { get; set; }

        #endregion

        #region 处理活动时间弹窗在日期列表点击不刷新的问题

        /// <summary>
        /// Controls whether the activity-time popup stays open. An OriginalSource whose text is "1"
        /// holds the popup open at once, while any other value releases it after a 500 ms delay on
        /// a separate thread.
        /// </summary>
        private void DateTimePicker_OnDateSelectedStatuChanged(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource != null && e.OriginalSource.ToString() == "1")
            {
                _teachTaskEditViewModel.IsActiveTimePopupStayOpen = true;
            }
            else
            {
                // The property is set from this background thread, not from the UI thread.
                new Thread(() =>
                {
                    Thread.Sleep(500);
                    _teachTaskEditViewModel.IsActiveTimePopupStayOpen = false;
                }).Start();
            }
            // Marking the event handled stops it from bubbling further up to parent elements.
            e.Handled = true;
        }

        #endregion
    }
}
