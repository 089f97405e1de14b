// Stand-in for the CefGlue renderer's helpers (Xilium.CefGlue.Helpers.Log): the logger its handlers
// write to, here written to System.Diagnostics.Trace.
using System;
using System.Diagnostics;

namespace Xilium.CefGlue.Helpers.Log
{
    public interface ILogger
    {
        void Error(string message, Exception exception);
    }

    public sealed class NLogLogger : ILogger
    {
        private readonly string _name;

        public NLogLogger(string name)
        {
            _name = name;
        }

        public void Error(string message, Exception exception)
        {
            Trace.TraceError("{0}: {1} {2}", _name, message, exception);
        }
    }
}
