using System.Windows;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Model.Resource;
using RalmeNix.ResourcePlayer.Interface.Internal;

namespace RalmeNix.ResourcePlayer.Services.Internal
{
    /// <summary>
    /// 授课面板底部的推送：资源有自己的推送组件（IResourcePush）时由它推送，否则走播放器的通用资源推送。
    /// </summary>
    internal class PushService : IPushService
    {
        private readonly IResourcePush _resourcePush;

        public PushService(IResourcePush resourcePush, ResourceInfo resourceInfo)
        {
            _resourcePush = resourcePush;
        }

        public void Push(ResourceInfo resourceInfo, bool needGroup)
        {
            if (_resourcePush != null)
            {
                _resourcePush.Push(resourceInfo, needGroup);
                return;
            }
            new ResourcePushService().PushResource(resourceInfo, resourceInfo.Owner, needGroup);
        }

        public Visibility Visibility { get; set; }
    }
}
