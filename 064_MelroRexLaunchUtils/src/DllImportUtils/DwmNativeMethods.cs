using System;
using System.Runtime.InteropServices;

namespace MelroRex.LaunchUtils.DllImportUtils
{
    /// <summary>The desktop window manager (dwmapi.dll, Windows Vista and later).</summary>
    public static class DwmNativeMethods
    {
        [DllImport("dwmapi.dll", PreserveSig = false)]
        private static extern bool DwmIsCompositionEnabled();

        /// <summary>Whether desktop composition is on; false where dwmapi.dll is missing (Windows XP, other systems).</summary>
        public static bool DwmIsCompositionEnabledWrap()
        {
            try
            {
                return DwmIsCompositionEnabled();
            }
            catch (DllNotFoundException)
            {
                return false;
            }
            catch (EntryPointNotFoundException)
            {
                return false;
            }
        }
    }
}
