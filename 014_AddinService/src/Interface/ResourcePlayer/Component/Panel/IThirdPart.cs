/*
 * Four ResourceContract attributes register this contract for Ppt files in PrepareCenter. They
 * cover both HotType.Resource and HotType.BuildInHot, each once with the default show type and
 * once with Browse. Because the interface extends IActive, implementers also provide
 * Active(object), and SetResourceInfo hands them the resource to show.
 */
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Model.Resource;
using System;

namespace AddinService.Interface.ResourcePlayer.Component.Panel
{
    /// <summary>
    /// 准备资源插件，处理ppt，word，股票动画等资料类型的进度条，关闭事件，悬浮高度，编辑状态时的指引界面等
    /// </summary>
    [ResourceContract(TypeHot = HotType.Resource, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Resource, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Browse)]
    [ResourceContract(TypeHot = HotType.BuildInHot, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.BuildInHot, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Browse)]
    public interface IThirdPart : IActive, IDisposable
    {
        /// <summary>
        /// 设置要显示资料的信息
        /// </summary>
        /// <param name="resourceInfo">资料信息</param>
        void SetResourceInfo(ResourceInfo resourceInfo);
        string Key { get; set; }
    }
}
