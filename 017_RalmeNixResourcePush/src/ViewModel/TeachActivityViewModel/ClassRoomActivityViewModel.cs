/*
 * Classroom-activity side panel that reuses TeachActivityViewModel's list loading, narrowed to the
 * ClassRoom activity category. SetResourceInfo titles the panel, keeps the resource info and
 * subscribes two handlers. The top-layer message sets IsThisTopMost by matching this resource's
 * keys, and the task-record refresh message reloads the classroom list. Members are hidden with
 * new rather than overridden, so a call made through a TeachActivityViewModel reference still runs
 * the base versions.
 */
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Message;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.ResourcePush.Service;
using MelroRex.LaunchUtils;

namespace RalmeNix.ResourcePush.ViewModel.TeachActivityViewModel
{
    /// <summary>
    /// 课堂活动
    /// </summary>
    [ResourceContract(TypeHot = HotType.课堂活动,
       ShowType = ResourceShowType.侧边栏内容页面,
       UsageEnvironment = ResourceEnvironment.教师端)]
    public class ClassRoomActivityViewModel : TeachActivityViewModel,IResourceViewModel,IResourcePart
    {
        /// <summary>
        /// 资源模型
        /// </summary>
        private ResourceInfo _resourceInfo;

        /// <summary>
        /// 设置资源
        /// </summary>
        /// <param name="resourceInfo"></param>
        public new void SetResourceInfo(ResourceInfo resourceInfo)
        {
            resourceInfo.Title = LanguageFactory.LanguageKeys.GlobalLanguage_ClassRoomActivity;
            _resourceInfo = resourceInfo;
            var msg = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Each subscription is removed before it is added again, so calling SetResourceInfo
            // again does not leave this instance with duplicate handlers.
            msg.UnRegister(TeachLayerMsg.MSG_TOPLAYERCHANGED, this);
            msg.Register<string>(TeachLayerMsg.MSG_TOPLAYERCHANGED, TeachTopLayerChangedCallback, this);
            msg.UnRegister(SystemMsg.MSG_TASKRECORDREFRSH,this);
            // A task-record refresh message reloads the classroom list through
            // GetLearningBeforeList.
            msg.Register(SystemMsg.MSG_TASKRECORDREFRSH, GetLearningBeforeList, this);
        }

        /// <summary>
        /// 此资源是否需要下载
        /// </summary>
        /// <returns></returns>
        public new bool IsNeedDownload()
        {
            return false;
        }
        /// <summary>
        /// 授课类的TopLayer改变的收到的消息回调
        /// </summary>
        /// <param name="topLayerKey"></param>
        new void TeachTopLayerChangedCallback(string topLayerKey)
        {
            // An empty key, or no resource info yet, marks the panel as not top-most.
            if (string.IsNullOrEmpty(topLayerKey) || _resourceInfo == null)
            {
                IsThisTopMost = false;
                return;
            }
            //可视权限发生了变化，重新刷新数据
            var reserve = "";
            if (_resourceInfo.AddInfo != null
                && _resourceInfo.AddInfo.Reserve != null)
            {
                reserve = BusinessFactory.GetInstance().GeTeachService().GetPushIdByReverse(_resourceInfo.AddInfo.Reserve);
            }

            // Any Reserve value becomes a push id used in both key variants. The panel counts as
            // top-most when the incoming key matches either variant.
            IsThisTopMost = topLayerKey == _resourceInfo.GetKey(false, reserve)
                            || topLayerKey == _resourceInfo.GetKey(true, reserve);
        }

        /// <summary>
        /// 获取课堂活动对象列表
        /// </summary>
        public new void GetLearningBeforeList()
        {
            // Requests the base class's activity list for the ClassRoom category, passing false as
            // the second argument.
            GetTeachActivityList(EnumUtils.EnumToString(JsonModel.ResourceOperate.getTeachingActivityList.ActivityEnum.ClassRoom), false);
        }
    }
}
