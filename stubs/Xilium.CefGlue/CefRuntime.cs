// Stand-in for the CefGlue renderer (Xilium.CefGlue): the runtime calls of the engine. Nothing is
// loaded or started; the program runs as the browser process and no page is rendered.
using System;

namespace Xilium.CefGlue
{
    public static class CefRuntime
    {
        /// <summary>The engine's libraries would be loaded here; the stand-in has none to load.</summary>
        public static void Load()
        {
        }

        /// <summary>-1: this is the browser process, no sub-process ran (the stand-in starts none).</summary>
        public static int ExecuteProcess(CefMainArgs args, CefApp application)
        {
            return -1;
        }

        public static void Initialize(CefMainArgs args, CefSettings settings, CefApp application)
        {
        }

        public static void Shutdown()
        {
        }

        /// <summary>The engine would send requests for schemeName://domainName to the factory.</summary>
        public static bool RegisterSchemeHandlerFactory(string schemeName, string domainName, CefSchemeHandlerFactory factory)
        {
            return true;
        }
    }

    public sealed class CefMainArgs
    {
        private readonly string[] _args;

        public CefMainArgs(string[] args)
        {
            _args = args;
        }
    }

    public sealed class CefSettings
    {
        public string BrowserSubprocessPath { get; set; }
        public bool SingleProcess { get; set; }
        public bool WindowlessRenderingEnabled { get; set; }
        public bool MultiThreadedMessageLoop { get; set; }
        public CefLogSeverity LogSeverity { get; set; }
        public string LogFile { get; set; }
        public string CachePath { get; set; }
        public int RemoteDebuggingPort { get; set; }
    }

    public enum CefLogSeverity
    {
        Error
    }

    public sealed class CefRuntimeException : Exception
    {
        public CefRuntimeException(string message)
            : base(message)
        {
        }
    }

    /// <summary>The application's handlers handed to the engine at start.</summary>
    public abstract class CefApp
    {
    }
}
