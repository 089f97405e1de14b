/*
 * Bundles a web request, two streams and a byte buffer as plain public fields.
 */
using System.IO;
using System.Net;

namespace RalmeNix.CustomControls.Gif
{
    internal class WebReadState
    {
        public WebRequest webRequest;
        public MemoryStream memoryStream;
        public Stream readStream;
        public byte[] buffer;
    }
}
