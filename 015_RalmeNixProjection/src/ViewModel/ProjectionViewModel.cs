/*
 * This view model runs a projection resource that switches between a student-selection view and a
 * projection panel. It sends the current user's chosen students to the pad display, and closes by
 * cancelling all student projections and shutting projection down through ProjectionService. The
 * constructor subscribes to an all-closed message and a top-layer-changed message on the shared
 * messenger, and Dispose removes both subscriptions. A one-shot 1500 ms timer keeps IsRandoming
 * true for a while after a random projection, so that an all-closed message during that window
 * does not close the panel. CloseCommand_Execute uses the stored resource, so SetResourceInfo must
 * be called before it.
 */
using AddinService.Attributes.Resource;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Projection;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Message;
using AddinService.Model.Resource;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Projection.Enum;
using RalmeNix.Projection.Service;
using MelroRex.LaunchUtils;
using System;
using System.Windows.Input;

namespace RalmeNix.Projection.ViewModel
{
    /// <summary>
    /// 投屏视图模型
    /// </summary>
    [ResourceContract(TypeHot = HotType.OpenProjectionResource, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.Other)]
    [ResourceContract(TypeHot = HotType.OpenProjection, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.Other)]
    [ResourceContract(TypeHot = HotType.ProjectionConfig, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Middle)]
    public class ProjectionViewModel : ViewModelBase, IResourceViewModel
    {
        /// <summary>
        /// 资源
        /// </summary>
        private ResourceInfo _resourceInfo;
        /// <summary>
        /// 学生投屏视图模型
        /// </summary>
        private ProjectionStudentsViewModel _studentsViewModel;
        /// <summary>
        /// 投屏视图枚举
        /// </summary>
        private ProjectionViewEnum _projectionViewEnum;
        /// <summary>
        /// 随机中
        /// </summary>
        private bool _isRandoming;
        /// <summary>
        /// 投送投屏命令
        /// </summary>
        private ICommand _enterProjectionCommand;
        /// <summary>
        /// 返回学生命令
        /// </summary>
        private ICommand _returnStudentsCommand;
        /// <summary>
        /// 随机投屏命令
        /// </summary>
        private ICommand _randomProjectionCommand;
        /// <summary>
        /// 关闭命令
        /// </summary>
        private ICommand _closeCommand;

        /// <summary>
        /// 计时器
        /// </summary>
        private readonly System.Timers.Timer _timer = new System.Timers.Timer(1500)
        {
            AutoReset = false
        };

        /// <summary>
        /// 一次学生投屏可能会触发沉浸投屏和投屏面板投屏，清理或刷新状态需要两次，计时器结束后投屏面板不响应关闭
        /// </summary>
        public ProjectionViewModel()
        {
            // A System.Timers.Timer raises Elapsed on a thread-pool thread, which is why the
            // handler sends its UI work through the dispatcher.
            _timer.Elapsed += Timer_Elapsed;

            // Both handlers are registered with this instance as the owner, so that Dispose can
            // remove exactly these subscriptions.
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            //收到投屏全部关闭的消息
            messanger.Register(ProjectionMsg.MSG_PROJECTION_ALL_CLOSED, ShutDownProjection, this);
            //收到教学上层改变消息
            messanger.Register<String>(TeachLayerMsg.MSG_TOPLAYERCHANGED, TeachTopLayerChangedCallback, this);
        }

        /// <summary>
        /// 计时器结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            DispatcherUtils.Invoke(() => IsRandoming = false);
            _timer.Stop();
        }

        /// <summary>
        /// 关闭投屏视图
        /// </summary>
        private void ShutDownProjection()
        {
            // The check and the close run on the dispatcher, the same place where the commands
            // change ProjectionViewEnum and IsRandoming.
            DispatcherUtils.Invoke(() => 
            {
                //处理学生投屏面板和沉浸式观看
                if (ProjectionViewEnum == ProjectionViewEnum.ProjectionPanel && !IsRandoming)
                {
                    // This runs only when the panel is shown and no random projection has started
                    // in the last 1500 ms. An all-closed message in the student view, or one that
                    // arrives during the random window, is ignored.
                    CloseCommand_Execute();
                }
            });
        }

        /// <summary>
        /// 此消息不能require subthread，只是通知，不要做task
        /// </summary>
        /// <param name="topLayerKey"></param>
        private void TeachTopLayerChangedCallback(string topLayerKey)
        {
            // A null or empty key turns refreshing off. Otherwise refreshing is on only while this
            // resource is the top layer: with ExtendKey "A", the key "A" gives true and "B" gives
            // false. Before SetResourceInfo the resource key is empty, so no non-empty key can
            // match.
            if (string.IsNullOrEmpty(topLayerKey)) StudentsViewModel.NeedFreshStudentStatus = false;
            else StudentsViewModel.NeedFreshStudentStatus = topLayerKey == this.GetResourceKey();
        }

        /// <summary>
        /// 获取资源Key
        /// </summary>
        /// <returns></returns>
        public string GetResourceKey()
        {
            // Returning an empty string instead of null lets callers compare the key without a
            // null check.
            if (_resourceInfo == null)
                return string.Empty;

            return _resourceInfo.ExtendKey;
        } 

        #region 投屏视图公共属性

        /// <summary>
        /// 学生投屏视图模型
        /// </summary>
        public ProjectionStudentsViewModel StudentsViewModel
        {
            // The student view model is created on first read. Dispose reads the field instead, so
            // it never creates an instance just to dispose it.
            get { return _studentsViewModel ?? (_studentsViewModel = new ProjectionStudentsViewModel()); }
            set
            {
                _studentsViewModel = value;
                this.RaisePropertyChanged("StudentsViewModel");
            }
        }

        /// <summary>
        /// 投屏视图状态
        /// </summary>
        public ProjectionViewEnum ProjectionViewEnum
        {
            get { return _projectionViewEnum; }
            set
            {
                _projectionViewEnum = value;
                this.RaisePropertyChanged("ProjectionViewEnum");
            }
        }

        /// <summary>
        /// 随机中
        /// </summary>
        public bool IsRandoming
        {
            get { return _isRandoming; }
            set
            {
                _isRandoming = value;
                this.RaisePropertyChanged("IsRandoming");
            }
        }

        #endregion

        #region 投屏视图公共命令

        /// <summary>
        /// 进入投屏命令
        /// </summary>
        public ICommand EnterProjectionCommand
        {
            get { return _enterProjectionCommand ?? (_enterProjectionCommand = new RelayCommand(EnterProjectionCommand_Execute)); }
        }

        private void EnterProjectionCommand_Execute()
        {
            // If the factory or the service is missing, or the service is not the concrete
            // ProjectionService, the method returns quietly and the view state does not change.
            IProjectionServiceFactory projectionFactory = CoreFactory.GetInstance().GetServiceFactory<IProjectionServiceFactory>();
            if (projectionFactory == null) return;

            ProjectionService service = projectionFactory.GetProjectionService() as ProjectionService;
            if (service == null) return;

            // The request is made under the account of the logged-in user.
            service.SendToPadShowStudentDesk(ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount);

            // The view switches to the panel only after the request has been sent.
            ProjectionViewEnum = ProjectionViewEnum.ProjectionPanel;
        }

        /// <summary>
        /// 返回学生命令
        /// </summary>
        public ICommand ReturnStudentsCommand
        {
            get { return _returnStudentsCommand ?? (_returnStudentsCommand = new RelayCommand(ReturnStudentsCommand_Execute)); }
        }

        private void ReturnStudentsCommand_Execute()
        {
            ProjectionViewEnum = ProjectionViewEnum.StudentsView;
        }

        /// <summary>
        /// 随机投屏命令
        /// </summary>
        public ICommand RandomProjectionCommand
        {
            get { return _randomProjectionCommand ?? (_randomProjectionCommand = new RelayCommand(RandomProjectionCommand_Execute)); }
        }

        private void RandomProjectionCommand_Execute()
        {
            // Stopping a pending timer first means an earlier countdown cannot clear IsRandoming
            // partway through this new random projection.
            _timer.Stop();
            // IsRandoming is set before the work is queued, so an all-closed message handled in
            // between is already ignored.
            IsRandoming = true;

            DispatcherUtils.BeginInvoke(() =>
            {
                // The number of students to pick is the current projection count. For example,
                // with 3 students projected, 3 are chosen again. Only in the student view with
                // nothing projected does it fall back to the count needed on seats.
                int count = StudentsViewModel.GetProjectionCount();
                if (ProjectionViewEnum == ProjectionViewEnum.StudentsView && count == 0)
                    count = StudentsViewModel.GetNeedRandomCountOnSeat();
                StudentsViewModel.RandomSelect(count);

                EnterProjectionCommand_Execute();

                // The countdown starts after the send, so IsRandoming stays true for 1500 ms after
                // the projection goes out.
                _timer.Start();
            });
        }

        /// <summary>
        /// 关闭命令
        /// </summary>
        public ICommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new RelayCommand(CloseCommand_Execute)); }
        }

        /// <summary>
        /// 关闭命令执行
        /// </summary>
        public void CloseCommand_Execute()
        {
            IProjectionServiceFactory projectionFactory = CoreFactory.GetInstance().GetServiceFactory<IProjectionServiceFactory>();
            if (projectionFactory != null)
            {
                ProjectionService service = projectionFactory.GetProjectionService() as ProjectionService;
                if (service != null)
                    DispatcherUtils.BeginInvoke(() => 
                    { 
                        // Student projections are cancelled before all projection is shut down.
                        service.CancelAllStudentProjection();
                        service.ShutdownAllProjection(false);
                    });
            }
            // This dereferences the stored resource without a check, so SetResourceInfo must
            // already have been called.
            _resourceInfo.Close();
        }

        #endregion

        public override void Dispose()
        {
            // Unregistering both messages stops the messenger from calling back into a disposed
            // view model.
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messanger.UnRegister(ProjectionMsg.MSG_PROJECTION_ALL_CLOSED, this);
            messanger.UnRegister(TeachLayerMsg.MSG_TOPLAYERCHANGED, this);

            // Only an instance that was actually created through the lazy getter is disposed.
            if (_studentsViewModel != null)
                _studentsViewModel.Dispose();
        }

        #region 资源生命周期接口

        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            _resourceInfo = resourceInfo;

            // Reserve sets the starting view: "ProjectionStudents" selects StudentsView, and any
            // other non-empty string selects ProjectionPanel. A null AddInfo, or a Reserve that is
            // empty or not a string, leaves the enum at its current value.
            if (resourceInfo.AddInfo != null && !string.IsNullOrEmpty(resourceInfo.AddInfo.Reserve as string))
            {
                this.ProjectionViewEnum = object.Equals(resourceInfo.AddInfo.Reserve as string, "ProjectionStudents") ? ProjectionViewEnum.StudentsView : ProjectionViewEnum.ProjectionPanel;
            }
        }

        public bool IsNeedDownload()
        {
            // This resource never asks for a download.
            return false;
        }

        #endregion
    }
}
