/*
 * View model for the video studio screen. SetResourceInfo stores the resource and registers Close
 * with the core messenger for the video-screen close message, so a later broadcast of that message
 * closes the resource. GetVideoUri hands the remote address to the view, and no download is ever
 * needed.
 */
using System;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Message;
using AddinService.Model.Resource;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.Model;
using MelroRex.LaunchUtils;

namespace RalmeNix.GeneralFile.ViewModel.TeachCenter
{
    /// <summary>
    /// 视频演播室ViewModel
    /// </summary>
    public class VideoScreenViewModel : IResourceViewModel, IResourcePart
    {
        private ResourceInfo _resourceInfo;

        /// <summary>
        /// 获取视频地址
        /// </summary>
        /// <returns>视频地址</returns>
        public String GetVideoUri()
        {
            // Returns null rather than throwing when no resource has been set yet or the resource
            // has no UriInfo.
            if (_resourceInfo != null && _resourceInfo.UriInfo != null)
            {
                // The remote address is returned, not a local file path.
                return _resourceInfo.UriInfo.RemoteUri;
            }
            return null;
        }

        /// <summary>
        /// 资源销毁
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// 设置资源对象
        /// </summary>
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            this._resourceInfo = resourceInfo;
            // Registers this object as recipient; each call to SetResourceInfo registers Close
            // again.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register(ResourcePlayerMsg.MSG_VIDEOSCREEN_CLOSE, new Action(Close), this);
        }

        /// <summary>
        /// 分享模块是否需要先下载资源
        /// </summary>
        public bool IsNeedDownload()
        {
            return false;
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public void Close()
        {
            // Depends on SetResourceInfo having run first, since _resourceInfo is used without a
            // null check.
            _resourceInfo.Close();
        }
    }
}
