using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace TWPaperImport.Utils
{
    /// <summary>
    /// Hands text to the client's main window (051 MainWindow) by WM_COPYDATA; the client reads the
    /// text as an ANSI string and acts on the wParam it knows (0x834, 2100: import a paper).
    /// </summary>
    public static class SendMsg
    {
        /// <summary>The client program's process (bin/RalmeNix.exe, two folders above the add-in).</summary>
        private const string ClientProcessName = "RalmeNix";

        private const int WM_COPYDATA = 0x004A;

        [StructLayout(LayoutKind.Sequential)]
        private struct CopyDataStruct
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref CopyDataStruct lParam);

        /// <summary>
        /// Sends the text to the running client's main window and waits until it handled it; false
        /// when no client window is open.
        /// </summary>
        public static bool SendMessage(int wParam, string msg)
        {
            var window = Process.GetProcessesByName(ClientProcessName).Select(p => p.MainWindowHandle).FirstOrDefault(h => h != IntPtr.Zero);
            if (window == IntPtr.Zero)
                return false;
            var data = new CopyDataStruct
            {
                dwData = IntPtr.Zero,
                cbData = Encoding.Default.GetByteCount(msg) + 1,
                lpData = msg
            };
            SendMessage(window, WM_COPYDATA, new IntPtr(wParam), ref data);
            return true;
        }
    }
}
