/*
 * Shows the result of a mind-map teaching task inside a teaching-task host. The control builds its
 * own MindMapResultViewModel, binds it as DataContext, and passes the task info, child-task info
 * and class id straight through to it. On Loaded it gives the view model a window service, calls
 * its Loaded, and subscribes to top-layer change messages, so the view model's refresh timer runs
 * only while this control's LayerKey is the top layer. Dispose removes that subscription and then
 * disposes the view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AddinService.Interface.TeachTask;
using AddinService.Model.TeachTask;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.MindMap.Service;
using RalmeNix.MindMap.ViewModel;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Core;
using AddinService.EventHandler.Resource;
using AddinService.Message;
using AddinService.Attributes.TeachTask;
using AddinService.Enum.TeachTask;

namespace RalmeNix.MindMap.View
{
    /// <summary>
    /// MindMapResultView.xaml 的交互逻辑
    /// </summary>
    // 046 TeachTaskResultViewModel opens a child task's result as Single, in the environment and show model of its task.
    [TeachTaskContract(TeachTaskType.MindMap, TeachTaskShowType.Single, TeachTaskUsageEnvironment.PrepareCenter)]
    [TeachTaskContract(TeachTaskType.MindMap, TeachTaskShowType.Single, TeachTaskUsageEnvironment.PrepareLessonDetail)]
    [TeachTaskContract(TeachTaskType.MindMap, TeachTaskShowType.Single, TeachTaskUsageEnvironment.Student)]
    [TeachTaskContract(TeachTaskType.MindMap, TeachTaskShowType.Single, TeachTaskUsageEnvironment.LessonPrepareTeachProcess)]
    [TeachTaskContract(TeachTaskType.MindMap, TeachTaskShowType.Single, TeachTaskUsageEnvironment.LessonPrepareTeachProcess, TeachTaskShowModel.OnlyShowResource)]
    public partial class MindMapResultView : UserControl,ITeachChildTaskView
    {
        /// <summary>
        /// 导图结果视图模型
        /// </summary>
        private readonly MindMapResultViewModel _mapResultViewModel;

        /// <summary>
        /// 导图结果视图
        /// </summary>
        public MindMapResultView()
        {
            InitializeComponent();
            _mapResultViewModel = new MindMapResultViewModel();
            this.DataContext = _mapResultViewModel;
            // Teacher mode is fixed once, here: it is true only when the add-in environment is
            // TeachingResultView at the moment the control is constructed, and later environment
            // changes are not picked up.
            _mapResultViewModel.IsTeacherMode = ContextService.AddInDataCtx.Environment ==
                                                AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachingResultView;
        }

        /// <summary>
        /// 页面加载完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MindMapResultView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The window service is set before the view model's Loaded is called, so it is already
            // in place while Loaded runs.
            _mapResultViewModel.OwnWindowService=new GetOwnWindowService(this);
            _mapResultViewModel.Loaded();
            // The control itself is the registration owner; Dispose passes the same owner to
            // UnRegister to drop this callback.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<string>(TeachLayerMsg.MSG_TOPLAYERCHANGED, TopLayerChangedCallback, this);
        }

        /// <summary>
        /// TopLayerKey变更的回调
        /// </summary>
        /// <param name="newKey"></param>
        private void TopLayerChangedCallback(string newKey)
        {
            // Static Equals compares the strings by value, e.g. LayerKey "A" with newKey "A"
            // starts the timer and newKey "B" stops it; it is also true when both are null, so an
            // unset LayerKey matches a null key.
            if (Equals(newKey, LayerKey))
            {
                _mapResultViewModel.StartRefreshTimer();
            }
            else
            {
                _mapResultViewModel.StopRefreshTimer();
            }
        }

        /// <summary>
        /// 设置教学任务信息
        /// </summary>
        /// <param name="teachTaskInfo">教学任务信息</param>
        public void SetTeachTaskInfo(TeachTaskInfo teachTaskInfo)
        {
            // This setter and the ones below keep no copy in the control; the view model holds all
            // task state.
            _mapResultViewModel.SetTeachTaskInfo(teachTaskInfo);
        }

        /// <summary>
        /// 设置子教学任务信息
        /// </summary>
        /// <param name="teachChildTaskInfo">子教学任务信息</param>
        public void SetChildTaskInfo(TeachChildTaskInfo teachChildTaskInfo)
        {
            _mapResultViewModel.SetChildTaskInfo(teachChildTaskInfo);
        }

        /// <summary>
        /// 获取该教学任务的UIElement
        /// </summary>
        /// <returns></returns>
        public UserControl GetUIObject()
        {
            // The control itself is the element the host places on screen.
            return this;
        }

        /// <summary>
        /// 设置班级Id
        /// </summary>
        /// <param name="classId">班级Id</param>
        public void SetClassId(string classId)
        {
            _mapResultViewModel.SetClassId(classId);
        }

        /// <summary>
        /// 设置是否是选择视图
        /// </summary>
        /// <param name="isAnswerView">是否是选择视图</param>
        public void SetIsAnswerView(bool isAnswerView = false)
        {
        }

        #region 资源接口实现

        /// <summary>
        /// 关闭事件处理器
        /// </summary>
        public event CloseEventHandler CloseEvent;

        /// <summary>
        /// TopLayerKey
        /// </summary>
        public string LayerKey { get; set; }

        /// <summary>
        /// 资源是否允许关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Unregistering before disposing means no later top-layer message can restart the
            // refresh timer on a disposed view model.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(TeachLayerMsg.MSG_TOPLAYERCHANGED, this);
            _mapResultViewModel.Dispose();  
        }
    }
}
