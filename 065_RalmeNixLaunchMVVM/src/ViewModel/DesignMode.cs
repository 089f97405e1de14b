using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace RalmeNix.LaunchMVVM.ViewModel
{
    /// <summary>
    /// Asks WPF whether a XAML designer is running; without WPF (Mono) the answer is false.
    /// </summary>
    internal static class DesignMode
    {
        public static bool IsInDesignMode()
        {
            try
            {
                return ReadDesignMode();
            }
            catch (Exception)
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool ReadDesignMode()
        {
            return (bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue;
        }
    }
}
