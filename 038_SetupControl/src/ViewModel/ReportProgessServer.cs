/*
 * Lets other code report progress through the worker that StartInstalla stores. The double
 * percentage is truncated, so 45.9 becomes 45.
 */
using System.ComponentModel;
using System.Threading;

namespace Setup.Control.ViewModel
{
    class ReportProgessServer
    {
        public static BackgroundWorker Worker;
        public static void  ReportProgess(double progess, string showOperation)
        {
            Worker.ReportProgress((int) progess, showOperation);
            Thread.SpinWait(5);
        }
    }
}
