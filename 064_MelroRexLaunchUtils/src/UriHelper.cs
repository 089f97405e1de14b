using System;
using System.Collections.Specialized;
using System.Text;
using System.Web;

namespace MelroRex.LaunchUtils
{
    public static class UriHelper
    {
        /// <summary>The query parameters of an address (the text after '?'), decoded as UTF-8.</summary>
        public static NameValueCollection GetQueryString(string url)
        {
            return GetQueryString(url, Encoding.UTF8);
        }

        public static NameValueCollection GetQueryString(string url, Encoding encoding)
        {
            var query = url ?? string.Empty;
            var at = query.IndexOf('?');
            query = at < 0 ? query : query.Substring(at + 1);
            return HttpUtility.ParseQueryString(query, encoding);
        }

        /// <summary>Whether the text is an absolute web address (http, https or ftp), not a local or relative path.</summary>
        public static bool IsAbsoluteUri(string text)
        {
            Uri uri;
            return Uri.TryCreate(text, UriKind.Absolute, out uri)
                   && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeFtp);
        }
    }
}
