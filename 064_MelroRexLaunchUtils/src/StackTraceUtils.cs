using System.Diagnostics;

namespace MelroRex.LaunchUtils
{
    public static class StackTraceUtils
    {
        /// <summary>The calls that led to the caller, the caller first.</summary>
        public static string GetStackTrace()
        {
            return new StackTrace(1, true).ToString();
        }
    }
}
