/*
 * Plain holder that pairs a progress value with the operation text shown to the user.
 */
namespace Uninstall.Control.Msg
{
    internal class ReportsProgessMsgArgs
    {
        public double Progress { get; set; }
        public string ShowOperation { get; set; }
    }
}
