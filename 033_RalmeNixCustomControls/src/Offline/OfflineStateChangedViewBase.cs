/*
 * Abstract base for views that react to run-type changes sent through the core messenger. The
 * constructor registers RunTypeChanged for the run-type message and at once reports
 * RunType.Unknow, so each view starts from that state. RunTypeChanged passes every value to the
 * subclass's OnlineStatusChanged through the dispatcher helper. Dispose unregisters the listener.
 */
using System;
using System.Windows.Controls;
using AddinService.Enum;
using AddinService.Message;
using RalmeNix.Core;
using MelroRex.LaunchUtils;

namespace RalmeNix.CustomControls.Offline
{
    /// <summary>
    /// 包含处理Offline状态变化的所有页面的基类
    /// </summary>
    public abstract class OfflineStateChangedViewBase : UserControl, IDisposable
    {
        /// <summary>
        /// 当前是否已经被销毁
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// 当发生离线状态改变时的响应方法
        /// </summary>
        public abstract void OnlineStatusChanged(RunType runType);

        /// <summary>
        /// 注册离线状态改变监听并初始化状态
        /// </summary>
        protected OfflineStateChangedViewBase()
        {
            RegisterOnlineStatusChanged();
            RunTypeChanged(RunType.Unknow);
        }

        /// <summary>
        /// 注册离线状态改变监听
        /// </summary>
        protected void RegisterOnlineStatusChanged()
        {
            var messager = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // This view is the recipient key; UnRegisterOnlineStatusChanged removes the listener
            // by the same message name and recipient.
            messager.Register<RunType>(SystemMsg.MSG_RUNTYPE_CHANGED, RunTypeChanged, this);
        }

        /// <summary>
        /// 取消离线状态改变监听
        /// </summary>
        protected void UnRegisterOnlineStatusChanged()
        {
            var messager = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messager.UnRegister(SystemMsg.MSG_RUNTYPE_CHANGED, this);
        }

        /// <summary>
        /// 在界面线程上响应运行状态改变
        /// </summary>

        /// <param name="runType"></param>
        protected void RunTypeChanged(RunType runType)
        {
            // Both the constructor's initial report and messenger deliveries go through the
            // dispatcher helper before the override runs.
            DispatcherUtils.Invoke(() =>
            {
                OnlineStatusChanged(runType);
            });
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing">为真时取消消息监听</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeat Dispose calls return here, so the listener is unregistered at most once.
            if (_disposed) return;
            if (disposing)
            {
                UnRegisterOnlineStatusChanged();
            }
            _disposed = true;
        }
    }
}
