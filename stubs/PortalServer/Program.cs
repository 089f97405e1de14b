// Stand-in for the business server ("portal"): the program around PortalHost.
using System;
using System.IO;
using System.Threading;

namespace PortalServer
{
    internal static class Program
    {
        /// <summary>PortalServer.exe [port] [dataFolder] [filesFolder]: defaults 18080, Data/ and Files/ beside it.</summary>
        private static int Main(string[] args)
        {
            var baseDir = AppDomain.CurrentDomain.BaseDirectory;
            var port = args.Length > 0 ? int.Parse(args[0]) : PortalHost.DefaultPort;
            var data = args.Length > 1 ? args[1] : Path.Combine(baseDir, "Data");
            var files = args.Length > 2 ? args[2] : Path.Combine(baseDir, "Files");
            var host = new PortalHost(data, files) { LogFile = Path.Combine(baseDir, "requests.log") };
            host.Start(port);
            Console.WriteLine("PortalServer (stand-in) on " + host.BaseUrl + " data " + data + " files " + files);

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            host.Stop();
            return 0;
        }
    }
}
