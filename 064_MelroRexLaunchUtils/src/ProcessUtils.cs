using System;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;

namespace MelroRex.LaunchUtils
{
    /// <summary>Processes: ending, restarting, opening addresses, messaging their windows.</summary>
    public static class ProcessUtils
    {
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>Ends every process of that name (without ".exe").</summary>
        public static void KillProcessByName(string name)
        {
            foreach (var process in Process.GetProcessesByName(name))
            {
                try
                {
                    process.Kill();
                }
                catch (InvalidOperationException)
                {
                }
                catch (System.ComponentModel.Win32Exception ex)
                {
                    Log.Write(Log.LogType.Error, ex, "ProcessUtils.KillProcessByName", name);
                }
            }
        }

        /// <summary>Runs the program hidden and waits for it to end; nothing when it is not there.</summary>
        public static void RunHiddenAndWait(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return;
            }
            using (var process = Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = false, CreateNoWindow = true }))
            {
                process.WaitForExit();
            }
        }

        /// <summary>Opens the address in the default browser.</summary>
        public static void OpenUrl(string url, bool inDefaultBrowser)
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }

        /// <summary>Posts the message to the window with that title; nothing when there is none.</summary>
        public static void SendMsg(string windowTitle, int message)
        {
            var window = FindWindow(null, windowTitle);
            if (window != IntPtr.Zero)
            {
                PostMessage(window, message, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>The id of the process that started the given one; 0 when it is unknown.</summary>
        public static int ParentProcessId(int processId)
        {
            using (var searcher = new ManagementObjectSearcher("SELECT ParentProcessId FROM Win32_Process WHERE ProcessId=" + processId))
            {
                foreach (ManagementObject item in searcher.Get())
                {
                    return Convert.ToInt32(item["ParentProcessId"]);
                }
            }
            return 0;
        }

        /// <summary>Starts the program anew with its arguments and shuts this instance down.</summary>
        public static void ReStart(System.Windows.Application application)
        {
            var args = Environment.GetCommandLineArgs();
            var arguments = string.Join(" ", args, 1, args.Length - 1);
            Process.Start(Process.GetCurrentProcess().MainModule.FileName, arguments);
            if (application != null)
            {
                application.Shutdown();
            }
            Environment.Exit(0);
        }
    }
}
