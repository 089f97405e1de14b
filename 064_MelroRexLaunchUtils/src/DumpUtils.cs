using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace MelroRex.LaunchUtils
{
    /// <summary>Memory dumps of the program for fault reports (dbghelp.dll, Windows only).</summary>
    public static class DumpUtils
    {
        private const int MiniDumpWithDataSegs = 0x1;
        private const int MiniDumpWithHandleData = 0x4;

        [DllImport("dbghelp.dll", SetLastError = true)]
        private static extern bool MiniDumpWriteDump(IntPtr hProcess, int processId, IntPtr hFile, int dumpType,
                                                     IntPtr exceptionParam, IntPtr userStreamParam, IntPtr callbackParam);

        /// <summary>Writes a mini dump of this process to "dump_yyyyMMddHHmmss.dmp" beside the log files.</summary>
        public static void CreateMiniDump(System.Windows.Application application)
        {
            try
            {
                Directory.CreateDirectory(Log.LogRootPath);
                var path = Path.Combine(Log.LogRootPath, "dump_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".dmp");
                using (var process = Process.GetCurrentProcess())
                using (var file = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                {
                    MiniDumpWriteDump(process.Handle, process.Id, file.SafeFileHandle.DangerousGetHandle(),
                                      MiniDumpWithDataSegs | MiniDumpWithHandleData, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex, "DumpUtils.CreateMiniDump");
            }
        }
    }
}
