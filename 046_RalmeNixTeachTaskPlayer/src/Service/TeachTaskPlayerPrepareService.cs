/*
 * Opens the preparation-time teach task panel. Both constructors write the lesson package into
 * ContextService.CurrentLessonPackage, which is shared context, so constructing the service
 * replaces the current package. Show and ShowAsDialog build a TeachTaskPanelForPrepareView and
 * attach the close handler. They then get a resource loader from PlayerFactory and show it
 * modeless or modal. ShowAsUserControl instead returns a TeachTaskPanelForTeachView, without a
 * loader or close handler.
 */
using System;
using AddinService.Interface.TeachTask;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.TeachTaskPlayer.View.Panel;
using System.Windows;
using AddinService.Model.TeachTask;
using AddinService.Interface.TeachTaskPlayer.Service;
using AddinService.Enum.ResourcePlayer;
using static AddinService.Interface.CoreService;
using AddinService.Enum.ResourceCenter;
using AddinService.Interface.ResourcePlayer.Service;

namespace RalmeNix.TeachTaskPlayer.Service
{
    /// <summary>
    /// 教学任务播放服务
    /// </summary>
    internal class TeachTaskPlayerPrepareService : ITeachTaskPlayerService
    {
        private readonly TeachTaskInfo _teachTaskInfo;
        private readonly int _childTaskIndex;
        private readonly string _classId;

        /// <summary>
        /// This constructor keeps the full task info, class id and child task index for the panels
        /// it creates.
        /// </summary>
        public TeachTaskPlayerPrepareService(TeachTaskInfo teachTaskInfo, LessonPackageInfo lessonPackage, string classId, int childTaskIndex)
        {
            ContextService.CurrentLessonPackage = lessonPackage;
            _childTaskIndex = childTaskIndex;
            this._teachTaskInfo = teachTaskInfo;
            _classId = classId;
        }

        /// <summary>
        /// 教学任务播放服务
        /// </summary>
        /// <param name="teachTaskMetaData"></param>
        public TeachTaskPlayerPrepareService(AddinService.Model.TeachTaskPlayer.TeachTaskMetaData teachTaskMetaData, LessonPackageInfo lessonPackage)
        {
            // Only type, show type, usage environment and part are copied from the metadata.
            // _classId stays null and _childTaskIndex stays 0 for every panel this instance
            // creates.
            _teachTaskInfo = new TeachTaskInfo
            {
                TeachTaskType = teachTaskMetaData.TeachTaskType,
                TeachTaskShowType = teachTaskMetaData.TeachTaskShowType,
                TeachTaskUsageEnvironment = teachTaskMetaData.TeachTaskUsageEnvironment,
                TeachTaskPart = teachTaskMetaData.TeachTaskPart
            };
            ContextService.CurrentLessonPackage = lessonPackage;
        }

        /// <summary>
        /// 关闭按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        bool Panel_CloseEvent(object sender)
        {
            // The handler unsubscribes itself so the panel keeps no reference to this service, and
            // it returns true on every call.
            TeachTaskPanelForPrepareView panelView = sender as TeachTaskPanelForPrepareView;
            if (panelView != null)
                panelView.CloseEvent -= Panel_CloseEvent;
            return true;
        }

        /// <summary>
        /// Completion callback handed to the loader in Show; it does nothing.
        /// </summary>
        void ResourceCompleted(object sender, AddinService.EventArgs.Resource.CompletedEventArgs e)
        {

        }

        /// <summary>
        /// 显示页面
        /// </summary>
        /// <param name="parentWindow"></param>
        public void Show(Window parentWindow)
        {
            TeachTaskPanelForPrepareView teachTaskPanelView = new TeachTaskPanelForPrepareView(_teachTaskInfo, _classId, _childTaskIndex);
           
            // The mode stays empty unless the show type is PrepareTask, in which case "EditTask"
            // is passed to the loader.
            string mode = "";
            if (_teachTaskInfo.TeachTaskShowType == AddinService.Enum.TeachTask.TeachTaskShowType.PrepareTask)
            {
                mode = "EditTask";//如果是展示编辑模式，移除除浏览之外界面的事件
            }
            teachTaskPanelView.CloseEvent += Panel_CloseEvent;//挂载关闭按钮
            // The loader wraps the panel for the standard environment, with an empty string and
            // false argument and a straight resource-center joint.
            IResourcePlayerService resourceLoader = PlayerFactory.GetResourceLoader(
                teachTaskPanelView, 
                 ResourceEnvironment.Standard, 
                 "", 
                 mode, 
                false,
                ResourceCenterJoint.Straight);//获取资源播放加载源
            // The modeless display receives the empty completion callback.
            resourceLoader.Show(parentWindow, ResourceCompleted, ResourceJoint.Straight, ResourceLevel.One);//显示界面
        }
        
        /// <summary>
        /// 以对话框形式显示
        /// </summary>
        /// <param name="parentWindow"></param>
        public void ShowAsDialog(Window parentWindow)
        {
            TeachTaskPanelForPrepareView teachTaskPanelView = new TeachTaskPanelForPrepareView(_teachTaskInfo, _classId, _childTaskIndex);
            
            // The same mode rule as in Show applies to the dialog.
            string mode = "";
            if (_teachTaskInfo.TeachTaskShowType == AddinService.Enum.TeachTask.TeachTaskShowType.PrepareTask)
            {
                mode = "EditTask";//如果是展示编辑模式，移除除浏览之外界面的事件
            }
            teachTaskPanelView.CloseEvent += Panel_CloseEvent;//挂载关闭按钮
            IResourcePlayerService resourceLoader = PlayerFactory.GetResourceLoader(
                teachTaskPanelView, 
                ResourceEnvironment.Standard, 
                "", 
                mode, 
                false,
                ResourceCenterJoint.Straight);//获取资源播放加载源
            // Unlike Show, the dialog receives no completion callback.
            resourceLoader.ShowAsDialog(parentWindow, ResourceJoint.Straight, ResourceLevel.One, false);//显示界面
        }

        /// <summary>
        /// 以控件方式显示教学任务播放页面
        /// </summary>
        /// <param name="parentWindow"></param>
        /// <returns></returns>
        public ITeachTaskPanelView ShowAsUserControl(Window parentWindow, string layerKey = "")
        {
            // The teach view is returned directly with the given layer key. Unlike Show, no close
            // handler is attached and no loader is involved.
            return new TeachTaskPanelForTeachView(_teachTaskInfo, _classId, _childTaskIndex, layerKey);

        }

    }
}
