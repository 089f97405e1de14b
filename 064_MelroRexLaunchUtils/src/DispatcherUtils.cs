using System;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace MelroRex.LaunchUtils
{
    /// <summary>
    /// Runs work on the application's UI thread. Without a WPF application (a service or a test
    /// under Mono, where PresentationFramework is absent) the work runs on the calling thread.
    /// </summary>
    public static class DispatcherUtils
    {
        public static void Invoke(Action action)
        {
            var dispatcher = UiDispatcher();
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                InvokeOn(dispatcher, action);
            }
        }

        public static void BeginInvoke(Action action)
        {
            var dispatcher = UiDispatcher();
            if (dispatcher == null)
            {
                action();
            }
            else
            {
                BeginInvokeOn(dispatcher, action);
            }
        }

        // Kept apart so that a runtime whose Dispatcher lacks these overloads (Mono's WindowsBase)
        // compiles them only when a UI dispatcher exists.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InvokeOn(Dispatcher dispatcher, Action action)
        {
            dispatcher.Invoke(action);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void BeginInvokeOn(Dispatcher dispatcher, Action action)
        {
            dispatcher.BeginInvoke(action);
        }

        private static Dispatcher UiDispatcher()
        {
            try
            {
                return ApplicationDispatcher();
            }
            catch (Exception)
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dispatcher ApplicationDispatcher()
        {
            var application = System.Windows.Application.Current;
            return application == null ? null : application.Dispatcher;
        }
    }

    /// <summary>Runs a handler with its argument on the UI thread, as <see cref="DispatcherUtils.Invoke(Action)"/> does.</summary>
    public static class DispatcherUtils<T>
    {
        public static void Invoke(Action<T> action, T arg)
        {
            DispatcherUtils.Invoke(() => action(arg));
        }
    }

    /// <summary>Runs a handler with its arguments on the UI thread, as <see cref="DispatcherUtils.Invoke(Action)"/> does.</summary>
    public static class DispatcherUtils<T1, T2>
    {
        public static void Invoke(Action<T1, T2> action, T1 arg1, T2 arg2)
        {
            DispatcherUtils.Invoke(() => action(arg1, arg2));
        }
    }

    /// <summary>Runs a handler with its arguments on the UI thread, as <see cref="DispatcherUtils.Invoke(Action)"/> does.</summary>
    public static class DispatcherUtils<T1, T2, T3>
    {
        public static void Invoke(Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3)
        {
            DispatcherUtils.Invoke(() => action(arg1, arg2, arg3));
        }
    }
}
