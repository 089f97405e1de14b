/*
 * Serves as both the CEF subprocess and the browser process; the browser path initializes CEF for
 * windowless rendering, runs a WPF app, and shuts CEF down after the app exits.
 */
using System;

using Xilium.CefGlue;
using Xilium.CefGlue.WPF;
using Xilium.CefGlue.WPF.Handlers;

namespace Cef3Process
{
    static class Program
    {
        /// <summary>
        /// WPF requires a single-threaded apartment on the main thread.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            CefRuntime.Load();

            var main_args = new CefMainArgs(args);
            var app = new DefaultCefApp();
            // Subprocesses run here and return their exit code, while the browser process gets -1
            // and continues.
            var ret = CefRuntime.ExecuteProcess(main_args, app);
            if (ret != -1)
                return ret;

            var settings = new CefSettings()
            {
                SingleProcess = false,
                WindowlessRenderingEnabled = true,
                MultiThreadedMessageLoop = true,
                LogSeverity = CefLogSeverity.Error,
                LogFile = "log/cef.log",
                CachePath = "webkit/cache",
                RemoteDebuggingPort = 0x5000,
            };
            CefRuntime.Initialize(main_args, settings, app);

            new System.Windows.Application()
            {
                StartupUri = new Uri("TestWindow.xaml", UriKind.Relative),
            }.Run();
            CefRuntime.Shutdown();
            return 0;
        }
    }
}
