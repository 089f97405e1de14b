/*
 * Pre-class learning side panel that narrows TeachActivityViewModel's activity list to the
 * BeforeLeaning category. SetResourceInfo must run before the handlers work: it sets the title,
 * stores the resource info used for key matching, and subscribes to top-layer changes and
 * task-record refresh messages. A top-layer message sets IsThisTopMost by comparing the incoming
 * key with this resource's two key variants. A refresh message reloads the pre-class list. Every
 * member uses new to hide its base counterpart, so calls through a base-class reference keep
 * running the base code.
 */
#region 引用命名空间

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
using RalmeNix.JsonModel.ResourceOperate.getTeachingActivityList;
using RalmeNix.ResourcePush.Service;
using MelroRex.LaunchUtils;

#endregion

namespace RalmeNix.ResourcePush.ViewModel.TeachActivityViewModel
{
    /// <summary>
    /// 课前学习模型
    /// </summary>
    [ResourceContract(TypeHot = HotType.课前学习,
       ShowType = ResourceShowType.侧边栏内容页面,
       UsageEnvironment = ResourceEnvironment.教师端)]
    public class LearningBeforeViewModel : TeachActivityViewModel,IResourceViewModel,IResourcePart
    {
        /// <summary>
        /// 资源模型
        /// </summary>
        private ResourceInfo _resourceInfo;

        /// <summary>
        /// 本页面的大小
        /// </summary>
        private const string PAGESIZE = "5";

        /// <summary>
        /// 设置资源
        /// </summary>
        /// <param name="resourceInfo"></param>
        public new void SetResourceInfo(ResourceInfo resourceInfo)
        {
            resourceInfo.Title = LanguageFactory.LanguageKeys.GlobalLanguage_LearningBefore;
            _resourceInfo = resourceInfo;

            var msg = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Removing each subscription before adding it again stops a second SetResourceInfo
            // call from leaving duplicate handlers for this instance.
            msg.UnRegister(TeachLayerMsg.MSG_TOPLAYERCHANGED, this);
            msg.Register<string>(TeachLayerMsg.MSG_TOPLAYERCHANGED, TeachTopLayerChangedCallback, this);
            msg.UnRegister(SystemMsg.MSG_TASKRECORDREFRSH,this);
            // Task-record refresh messages trigger a reload of the pre-class list.
            msg.Register(SystemMsg.MSG_TASKRECORDREFRSH,GetLearningBeforeList,this);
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
            // A missing key or missing resource info clears IsThisTopMost.
            if (string.IsNullOrEmpty(topLayerKey) || _resourceInfo == null)
            {
                IsThisTopMost = false;
                return;
            }
            //可视权限发生了变化，重新刷新数据
            var reserve = "";
            // When AddInfo has a Reserve value, it is mapped to a push id that goes into both
            // keys. Otherwise the push id part is empty.
            if (_resourceInfo.AddInfo != null
                && _resourceInfo.AddInfo.Reserve != null)
            {
                reserve = BusinessFactory.GetInstance().GeTeachService().GetPushIdByReverse(_resourceInfo.AddInfo.Reserve);
            }

            // The panel is top-most if the key equals the resource's key built with either flag
            // value.
            IsThisTopMost = topLayerKey == _resourceInfo.GetKey(false, reserve)
                             || topLayerKey == _resourceInfo.GetKey(true, reserve);
        }
        /// <summary>
        /// 获取课堂活动对象列表
        /// </summary>
        public new void GetLearningBeforeList()
        {
            // Fetches the BeforeLeaning category through the base loader, passing false as the
            // second argument.
            GetTeachActivityList(EnumUtils.EnumToString(ActivityEnum.BeforeLeaning),false);
        }
    }
}
