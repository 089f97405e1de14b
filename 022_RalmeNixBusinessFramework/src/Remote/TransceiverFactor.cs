using System.Net;

namespace RalmeNix.BusinessFramework.Remote
{
    /// <summary>
    /// What one portal call is sent with besides its body: the request headers and the proxy.
    /// </summary>
    internal class TransceiverFactor
    {
        public WebHeaderCollection Headers { get; set; }

        public IWebProxy WebProxy { get; set; }
    }
}
