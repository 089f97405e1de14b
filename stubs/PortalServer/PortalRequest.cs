// Stand-in for the business server ("portal"): one request as the stand-in received it.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace PortalServer
{
    /// <summary>What a client sent: method, path, headers and body (an upload's form fields as text).</summary>
    public sealed class PortalRequest
    {
        public DateTime Time { get; set; }
        public string Method { get; set; }

        /// <summary>The URL's path, e.g. "/portal/ClientApi/prepareLogin".</summary>
        public string Path { get; set; }

        /// <summary>The URL's query with its "?", or "".</summary>
        public string Query { get; set; }

        /// <summary>The body as UTF-8 text; for a multipart upload one "name=value" line per field.</summary>
        public string Body { get; set; }

        /// <summary>An upload's form fields (the file part under "fileItem" as its file name).</summary>
        public Dictionary<string, string> Form { get; set; }

        public NameValueCollection Headers { get; set; }
    }
}
