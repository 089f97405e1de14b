// Stand-in for the agsXMPP client: an info/query stanza.
using agsXMPP.Xml.Dom;

namespace agsXMPP.protocol.client
{
    public delegate void IqHandler(object sender, IQ iq);

    public class IQ : Element
    {
        public IQ() : base("iq")
        {
        }
    }
}
