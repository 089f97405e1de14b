using System.Net;
using RalmeNix.BusinessFramework.BaseBusiness;

namespace RalmeNix.BusinessFramework.RemoteHelps
{
    /// <summary>
    /// Request headers of the file transfers. Each call gives a new collection, as each transfer
    /// sets its own Range on it.
    /// </summary>
    internal static class HttpHeaderHelps
    {
        public static WebHeaderCollection GetDownloadHttpHead()
        {
            return new WebHeaderCollection();
        }

        public static WebHeaderCollection GetUploadHttpHead()
        {
            return new WebHeaderCollection();
        }

        /// <summary>
        /// A cloud-disk download also names the cloud-disk user that CloudDiskService signed in.
        /// </summary>
        public static WebHeaderCollection GetAiDiskDownloadHttpHead()
        {
            var headers = GetDownloadHttpHead();
            var userId = CloudDiskService.GetClodeDiskUserId();
            if (!string.IsNullOrEmpty(userId))
            {
                headers.Add("userId", userId);
            }
            return headers;
        }
    }
}
