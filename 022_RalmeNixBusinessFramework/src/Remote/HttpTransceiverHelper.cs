using System.Net;
using AddinService.Interface.BusinessFramework;
using AddinService.Model.BusinessFramework;
using AddinService.Model.BusinessModel;
using RalmeNix.BusinessFramework.Core;
using RalmeNix.BusinessFramework.Local.Submit;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.BusinessFramework.Remote
{
    /// <summary>
    /// Everything a portal call needs besides its body: the URL (from PortalUriHelper), the headers
    /// naming the book, catalog, prepare log, schedule and course hour the call belongs to, the
    /// proxy, and whether the server can be reached.
    /// </summary>
    internal class HttpTransceiverHelper : PortalUriHelper
    {
        /// <summary>
        /// Whether the last link check reached the server.
        /// </summary>
        public bool CanLinkToServer
        {
            get { return ServerLinkHelper.CanLinkToService; }
        }

        /// <summary>
        /// The headers of a call made now: taken from the current context.
        /// </summary>
        public WebHeaderCollection GetHttpHeader(IReqBase req)
        {
            var header = new SyncTask();
            BusinessUtils.GetHttpHead(ref header, CurrentContext.Value);
            return GetHttpHeader(BusinessCore.ReqTypes[req.GetType()], header);
        }

        /// <summary>
        /// The headers of a queued call: those it was saved with.
        /// </summary>
        public WebHeaderCollection GetHttpHeader(ProtalInfo portalInfo, IWebHeader header)
        {
            var headers = new WebHeaderCollection();
            Add(headers, "BookId", header.BookId);
            Add(headers, "CatalogId", header.CatalogId);
            Add(headers, "PreparelogId", header.PreparelogId);
            Add(headers, "ScheduleId", header.ScheduleId);
            Add(headers, "CourseHourId", header.CourseHourId);
            return headers;
        }

        /// <summary>
        /// The proxy of the current context's proxy settings; none when it has none.
        /// </summary>
        public IWebProxy GetHttpProxy()
        {
            if (CurrentContext.Value == null || CurrentContext.Value.Proxy == null)
            {
                return null;
            }
            return HttpProxyHelper.GetInstance().GetWebProxy();
        }

        private static void Add(WebHeaderCollection headers, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                headers.Add(name, value);
            }
        }
    }
}
