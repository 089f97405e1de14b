using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace RalmeNix.LaunchMVVM.Command
{
    /// <summary>
    /// Hooks command handlers to WPF's CommandManager.RequerySuggested; without WPF (Mono) there is
    /// nothing to requery and the handlers are left alone.
    /// </summary>
    internal static class CommandRequery
    {
        public static void Add(EventHandler handler)
        {
            try
            {
                AddHandler(handler);
            }
            catch (Exception)
            {
            }
        }

        public static void Remove(EventHandler handler)
        {
            try
            {
                RemoveHandler(handler);
            }
            catch (Exception)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AddHandler(EventHandler handler)
        {
            CommandManager.RequerySuggested += handler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RemoveHandler(EventHandler handler)
        {
            CommandManager.RequerySuggested -= handler;
        }
    }
}
