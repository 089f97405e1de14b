using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace MelroRex.LaunchUtils
{
    /// <summary>Keeps the machine awake while teaching and gives memory back (Windows only).</summary>
    public static class Win32Support
    {
        private const uint ES_CONTINUOUS = 0x80000000;
        private const uint ES_SYSTEM_REQUIRED = 0x00000001;
        private const uint ES_DISPLAY_REQUIRED = 0x00000002;
        private const uint SPI_SETSCREENSAVEACTIVE = 0x0011;

        [DllImport("kernel32.dll")]
        private static extern uint SetThreadExecutionState(uint esFlags);

        [DllImport("kernel32.dll")]
        private static extern bool SetProcessWorkingSetSize(IntPtr process, IntPtr minimumWorkingSetSize, IntPtr maximumWorkingSetSize);

        [DllImport("user32.dll")]
        private static extern bool SystemParametersInfo(uint uiAction, uint uiParam, IntPtr pvParam, uint fWinIni);

        /// <summary>Collects garbage and trims the process's working set.</summary>
        public static void Flush()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            using (var process = Process.GetCurrentProcess())
            {
                SetProcessWorkingSetSize(process.Handle, new IntPtr(-1), new IntPtr(-1));
            }
        }

        /// <summary>Keeps the system (and, when asked, the display) from going to sleep until <see cref="RestoreSleep"/>.</summary>
        public static void PreventSleep(bool keepDisplayOn)
        {
            SetThreadExecutionState(ES_CONTINUOUS | ES_SYSTEM_REQUIRED | (keepDisplayOn ? ES_DISPLAY_REQUIRED : 0));
        }

        public static void RestoreSleep()
        {
            SetThreadExecutionState(ES_CONTINUOUS);
        }

        public static void DisableScrSaver()
        {
            SystemParametersInfo(SPI_SETSCREENSAVEACTIVE, 0, IntPtr.Zero, 0);
        }

        public static void EnableScrSaver()
        {
            SystemParametersInfo(SPI_SETSCREENSAVEACTIVE, 1, IntPtr.Zero, 0);
        }
    }
}
