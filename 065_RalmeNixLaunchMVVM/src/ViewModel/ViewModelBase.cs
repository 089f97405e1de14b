using System;
using MelroRex.LaunchUtils;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.LaunchMVVM.ViewModel
{
    /// <summary>
    /// Base of view models: a ModelBase that knows the window of its view (set by the view), can
    /// hand work to the UI thread, and releases what it holds in ClearUp and Dispose.
    /// </summary>
    public abstract class ViewModelBase : ModelBase, IDisposable
    {
        public IGetOwnWindowService OwnWindowService { get; set; }

        /// <summary>
        /// True inside a XAML designer.
        /// </summary>
        public bool IsDesignTime
        {
            get { return DesignMode.IsInDesignMode(); }
        }

        /// <summary>
        /// Runs the action on the UI thread and waits for it (runs it at once where there is no WPF
        /// application or the caller is on the UI thread).
        /// </summary>
        protected void DispatcherInvoke(Action action)
        {
            DispatcherUtils.Invoke(action);
        }

        /// <summary>
        /// Queues the action on the UI thread (runs it at once where there is no WPF application).
        /// </summary>
        protected void DispatcherBeginInvoke(Action action)
        {
            DispatcherUtils.BeginInvoke(action);
        }

        public virtual void ClearUp()
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
