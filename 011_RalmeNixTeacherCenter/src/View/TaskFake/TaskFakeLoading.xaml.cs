/*
 * Loading view shown while a task's details are fetched. When loaded, it requests task info for
 * the given task id. On completion it raises its close event, hands the result to the caller's
 * callback and calls Dispose. The class id comes from the VNC info in normal teach mode and from
 * the preview class id otherwise, and is fixed at construction.
 */
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourcePlayer.Base;

using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Task.GetTaskInfo;

using MelroRex.LaunchUtils;

using System;
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.TeacherCenter.View.TaskFake
{
    /// <summary>
    /// Interaction logic for TaskFakeLoading.xaml
    /// </summary>
    public partial class TaskFakeLoading : UserControl, IResourceClose, IDisposable
    {
        /// <summary>
        /// Caller callback with these arguments: a success flag, the response (null on failure),
        /// the class id and the selected child id.
        /// </summary>
        private readonly Action<bool, GetTaskInfoResp, string, string> _loadCompleteAction;
        private readonly string _classId;

        //当前作业ID
        private readonly string _taskId;
        private readonly string _selectedChildId;

        public TaskFakeLoading(Action<bool, GetTaskInfoResp, string, string> loadCompleteAction, string taskId, string selectedChildId = "")
        {
            this.InitializeComponent();
            this._loadCompleteAction = loadCompleteAction;
            // The teach mode is read once here, so a later mode change does not alter the class id
            // passed to the callback.
            this._classId = TeacherCenterBootstrapper.TeacherContext.TeachModel == AddinService.Enum.TeachModel.Normal ?
                TeacherCenterBootstrapper.TeacherContext.VncInfo.classId : TeacherCenterBootstrapper.TeacherContext.PreviewClassId;
            this._taskId = taskId;
            this._selectedChildId = selectedChildId;
        }

        private void TaskFakeLoading_OnLoaded(object sender, RoutedEventArgs e)
        {
            this.LoadingData();
        }

        private void LoadingData()
        {
            GetTaskInfoReq req = new GetTaskInfoReq(){courseTaskId = _taskId};
            GetTaskInfoReq req1 = req;
            // The exception argument is not passed on; any failure reaches the caller only as
            // false with a null response.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTaskInfoReq, GetTaskInfoResp>().GetJsonData(req1, (b, resp, ex) =>
                {
                    if (b)
                    {
                        this.LoadCompleteImpl(true, resp);
                    }
                    else
                    {
                        this.LoadCompleteImpl(false, null);
                    }
                }, true);
        }

        /// <summary>
        /// 加载数据完成
        /// </summary>
        /// <param name="b"></param>
        /// <param name="resp"></param>
        private void LoadCompleteImpl(bool isSuccess, GetTaskInfoResp resp)
        {
            // Inside this delegate, the close event is raised first, then the caller's callback
            // runs, then Dispose is called.
            DispatcherUtils.Invoke(() =>
            {
                this.OnCloseEvent();
                if (this._loadCompleteAction != null)
                {
                    this._loadCompleteAction.Invoke(isSuccess, resp, this._classId, this._selectedChildId);
                }
                this.Dispose();
            });
        }

        public void Dispose()
        {
            return;
        }

        #region IResourceClose 成员

        /// <summary>
        /// Subscribers receive this view as the only argument when it closes.
        /// </summary>
        public event CloseEventHandler CloseEvent;

        /// <summary>
        /// Nothing here changes e, so closing always goes ahead.
        /// </summary>
        public void Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        protected virtual void OnCloseEvent()
        {
            // The handler is copied to a local first, so a subscriber that unsubscribes between
            // the check and the call cannot cause a null invocation.
            CloseEventHandler handler = this.CloseEvent;
            if (handler != null)
                handler(this);
        }

        #endregion
    }
}
