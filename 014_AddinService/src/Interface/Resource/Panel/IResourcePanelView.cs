/*
 * Combines layer, disposal, WinForms shadowing, prepared-panel, media and minimize contracts into
 * the single panel-view type the framework hosts. On top of these it adds resource type info, a
 * reserve object, title-bar and panel sizes, UI content, a completion event, identity (Uri, Id,
 * show type), full-screen state and two settable flags. IMedia arrives both directly and through
 * IPrepareResourcePanelView, so an implementer provides its members once.
 */
using AddinService.Enum.Resource;
using AddinService.EventHandler.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.ResourcePlayer.Component.Panel;
using AddinService.Model.Resource;
using System;
using System.Windows;
using System.Windows.Controls;

namespace AddinService.Interface.Resource.Panel
{
    /// <summary>
    ///     框架IResourcePanelView接口
    ///     框架的资源容器承载view的接口
    /// </summary>
    public interface IResourcePanelView : ILayer, IDisposable, IShadowedWinForm,
        IPrepareResourcePanelView, IMedia, IMinimize
    {
        ResourceTypeInfo GetResourceTypeInfo();

        object GetResourceReserve();

        /// <summary>
        ///     获取低闸的尺寸,用于调整UI尺寸,
        ///     比如无此控件预览资源容器控件则显示
        ///     整个控件,由插件提供否则显示资源容器与
        ///     该控件之间的UI内容
        /// </summary>
        Size GetTitleBarSize();

        Size GetPanelSize();

        /// <summary>
        /// Returns plain object, unlike GetUIObject inherited from IPrepareResourcePanelView, which
        /// returns a UserControl.
        /// </summary>
        object GetUIContent();

        /// <summary>
        ///     表示资源内容完成显示,比如从后台打开正文的类型,
        ///     子类构造函数调用gui显示程序,IResourceView接口会
        ///     检查SetResourceInfo函数被调用,和Prepare函数
        ///     内容构造完才触发此事件.
        /// </summary>
        event ResourceCompletedEventHandler ResourcePrepareComplete;

        string Uri { get; }
        string Id { get; }
        ResourceShowType ResourceShowType { get; }
        /// <summary>
        ///     获取设置，是否最大化
        /// </summary>
        bool IsFullScreen { get; set; }
        /// <summary>
        ///     用于最大化后还原
        /// </summary>
        void UnFullScreen();

        /// <summary>
        /// Same signature as IActive.Active, but IActive is not in the base list. A panel view
        /// therefore cannot be passed where an IActive is expected unless its class also declares
        /// that interface.
        /// </summary>
        void Active(object reserve);
        /// <summary>
        /// 保存自定义的key、value信息
        /// </summary>
        string ExtendKey { get; set; }

        /// <summary>
        /// 是否是批量播放
        /// </summary>
        bool IsBatchClose { get; set; }
    }
}
