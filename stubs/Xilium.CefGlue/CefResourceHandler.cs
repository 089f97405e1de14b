// Stand-in for the CefGlue renderer (Xilium.CefGlue): the scheme and resource handler types. The
// engine creates a handler through the registered factory for each request and reads the response
// through ProcessRequest, GetResponseHeaders and ReadResponse.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;

namespace Xilium.CefGlue
{
    public abstract class CefSchemeHandlerFactory
    {
        protected abstract CefResourceHandler Create(CefBrowser browser, CefFrame frame, string schemeName, CefRequest request);
    }

    public abstract class CefResourceHandler
    {
        protected object SyncRoot { get { return this; } }

        protected abstract bool ProcessRequest(CefRequest request, CefCallback callback);

        protected abstract void GetResponseHeaders(CefResponse response, out long responseLength, out string redirectUrl);

        protected abstract bool ReadResponse(Stream response, int bytesToRead, out int bytesRead, CefCallback callback);

        protected abstract bool CanGetCookie(CefCookie cookie);

        protected abstract bool CanSetCookie(CefCookie cookie);

        protected abstract void Cancel();
    }

    public sealed class CefRequest
    {
        public string Url { get; set; }
        public string Method { get; set; }
        public CefPostData PostData { get; set; }
    }

    public sealed class CefPostData
    {
        private readonly List<CefPostDataElement> _elements = new List<CefPostDataElement>();

        public static CefPostData Create()
        {
            return new CefPostData();
        }

        public void Add(CefPostDataElement element)
        {
            _elements.Add(element);
        }

        public CefPostDataElement[] GetElements()
        {
            return _elements.ToArray();
        }
    }

    public sealed class CefPostDataElement
    {
        private byte[] _bytes;

        public static CefPostDataElement Create()
        {
            return new CefPostDataElement();
        }

        public void SetToBytes(byte[] bytes)
        {
            _bytes = bytes;
        }

        public byte[] GetBytes()
        {
            return _bytes;
        }
    }

    public sealed class CefResponse
    {
        public static CefResponse Create()
        {
            return new CefResponse();
        }

        public int Status { get; set; }
        public string StatusText { get; set; }
        public string MimeType { get; set; }

        /// <summary>The engine would send these headers with the response.</summary>
        public void SetHeaderMap(NameValueCollection headers)
        {
        }
    }

    /// <summary>Tells the engine that a request may go on; the stand-in has nothing waiting.</summary>
    public sealed class CefCallback
    {
        public void Continue()
        {
        }
    }

    public sealed class CefCookie
    {
    }

    public sealed class CefBrowser
    {
    }

    public sealed class CefFrame
    {
    }
}
