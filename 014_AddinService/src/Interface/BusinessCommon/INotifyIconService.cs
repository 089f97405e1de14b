namespace AddinService.Interface.BusinessCommon
{
    using AddinService.EventHandler.BusinessCommon.RunTimeProcessPart;
    using System;

    /// <summary>
    /// 通知栏服务
    /// </summary>
    public interface INotifyIconService
    {
        /// <summary>
        /// 登出事件，用于监听Notify图标点击退出后，发送退出登录事件
        /// </summary>
        event LoginOutHandler LoginOutEvent;

        /// <summary>
        /// 关闭程序事件
        /// </summary>
        event System.EventHandler ExitSystemEvent;

        /// <summary>
        /// Notify图标菜单操作方式的更新
        /// </summary>
        /// <param name="enableStr">处于什么状态</param>
        void IconButtonEnable(string enableStr);

        /// <summary>
        /// 显示用户通知
        /// </summary>
        /// <param name="Title">标题内容</param>
        /// <param name="TipText">提示内容</param>
        /// <param name="timeout">提示超时</param>
        void ShowBalloonTip(string Title, string TipText, int timeout);

        /// <summary>
        /// 显示离线图标
        /// </summary>
        void ShowOffline();

        /// <summary>
        /// 停止图标闪烁
        /// </summary>
        void StopFlash();

        /// <summary>
        /// 显示图标闪烁
        /// </summary>
        void ShowFlash();

        /// <summary>
        /// 显示在线图标
        /// </summary>
        void ShowOnline();

        /// <summary>
        /// 显示在线图标
        /// </summary>
        void ShowXmppOnline();
    }
}
