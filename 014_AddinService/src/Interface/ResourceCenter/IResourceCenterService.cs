/*
 * Resource center service: it hands out the search and upload UserControls and drives float
 * panels, passed as IResourceFloatPanelService, through set-content, show, hide and scene changes.
 * It also keeps WinForms host controls, installs and frees a hook, and answers drag and location
 * queries. SendRestoreMessage defaults to a restore, and passing true sends a close.
 */
using AddinService.Enum.ResourceCenter;
using AddinService.Model.ResourceCenter;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace AddinService.Interface.ResourceCenter
{
    public interface IResourceCenterService
    {
        /// <summary>
        /// 离线资源管理和教师中心右侧的内容区域
        /// </summary>
        UserControl GetResourceSearchView(ResourceCenterJoint resourceCenterJoint, ChapterInfo currentChapterInfo = null);
        void SetResourceContentPanel(IResourceFloatPanelService service);
        void HideWindow(IResourceFloatPanelService service);
        void ShowWindow(IResourceFloatPanelService service);
        void SetFriendWinformControlHost(FrameworkElement ctrl);
        /// <summary>
        /// The list holds WeakReferences, so any entry's Target can be null once its control has
        /// been garbage-collected. Check each Target before using it.
        /// </summary>
        List<WeakReference> GetFriendWinformControlHost();
        void SetHook();
        void FreeHook();
        IResourceFloatPanelService GetCurrentResourceCenter();
        bool CanDragResource(Window window);
        LocationPosition GetLocationPosition(ResourceCenterJoint resourceCenterJoint);
        /// <summary>
        /// Main主动向内容最大化窗发送还原或者关闭消息
        /// </summary>
        /// <param name="isClose">是否是关闭消息</param>
        bool SendRestoreMessage(bool isClose = false);
        void SetNeedRefWin(IResourceFloatPanelService win);
        void SetIsCrossRef(bool iscross);
        /// <summary>
        /// 将入口接入资源中心工具
        /// </summary>
        void ChangeCurrentScene(ResourceCenterJoint resourceCenterJoint, IResourceFloatPanelService service = null);

        /// <summary>
        /// 获取作品库上传视图
        /// </summary>
        /// <param name="isWorkLib">true:作品库上传，false：专题库上传</param>
        UserControl GetUploadWorksView(bool isWorkLib,string catalogId);
    }
}
