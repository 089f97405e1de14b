// Stand-in for the business server ("portal"): reads a multipart/form-data body.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace PortalServer
{
    internal sealed class Multipart
    {
        public string Name { get; private set; }

        /// <summary>The part's filename, or null for a plain field.</summary>
        public string FileName { get; private set; }

        public byte[] Content { get; private set; }

        /// <summary>The parts between "--boundary" lines, up to the closing "--boundary--".</summary>
        public static IEnumerable<Multipart> Parse(byte[] body, string boundary)
        {
            var delimiter = Encoding.ASCII.GetBytes("--" + boundary);
            var next = Encoding.ASCII.GetBytes("\r\n--" + boundary);
            var headerEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
            var at = IndexOf(body, delimiter, 0);
            while (at >= 0)
            {
                at += delimiter.Length;
                if (at + 2 <= body.Length && body[at] == '-' && body[at + 1] == '-')
                    yield break;
                var headersAt = at + 2; // after the line break
                var contentAt = IndexOf(body, headerEnd, headersAt);
                if (contentAt < 0)
                    yield break;
                var headers = Encoding.UTF8.GetString(body, headersAt, contentAt - headersAt);
                contentAt += headerEnd.Length;
                var end = IndexOf(body, next, contentAt);
                if (end < 0)
                    yield break;
                var content = new byte[end - contentAt];
                Buffer.BlockCopy(body, contentAt, content, 0, content.Length);
                var name = Regex.Match(headers, "\\bname=\"([^\"]*)\"", RegexOptions.IgnoreCase);
                var fileName = Regex.Match(headers, "\\bfilename=\"([^\"]*)\"", RegexOptions.IgnoreCase);
                yield return new Multipart
                {
                    Name = name.Groups[1].Value,
                    FileName = fileName.Success ? fileName.Groups[1].Value : null,
                    Content = content,
                };
                at = end + 2; // at the next "--boundary"
            }
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (var i = from; i <= data.Length - pattern.Length; i++)
            {
                var j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }
    }
}
