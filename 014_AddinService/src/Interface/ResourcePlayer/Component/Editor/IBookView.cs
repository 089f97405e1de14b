/*
 * Book-view part that outside code can open through OnBookViewClick. It takes two settable
 * Action<Visibility> callbacks, one for its own visibility and one for the take-down button. They
 * are properties, not events, so assigning one replaces the handler set before.
 */
using AddinService.Interface.Resource.Other;
using System;


namespace AddinService.Interface.ResourcePlayer.Component.Editor
{
    public interface IBookView : IResourcePart, IDisposable
    {
        /// <summary>
        /// 增加其他地方设置界面可见性处理
        /// </summary>
        System.Action<System.Windows.Visibility> BookViewVisiableAction { get; set; }

        /// <summary>
        /// 其他地方来点击打开BookView界面
        /// </summary>
        void OnBookViewClick();

        /// <summary>
        /// 增加资料库下架按钮可见性处理
        /// </summary>
         System.Action<System.Windows.Visibility> DownReleaseBaseVisiableAction { get; set; }
    }
}
