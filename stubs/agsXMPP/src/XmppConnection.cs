// Stand-in for the agsXMPP client: the connection state shared by every XMPP connection (no socket).
using System;
using agsXMPP.Xml.Dom;

namespace agsXMPP
{
    public delegate void ObjectHandler(object sender);
    public delegate void ErrorHandler(object sender, Exception ex);
    public delegate void XmppElementHandler(object sender, Element e);
    public delegate void XmppConnectionStateHandler(object sender, XmppConnectionState state);

    public enum XmppConnectionState
    {
        Disconnected,
        Connecting,
        Connected,
        Authenticating,
        Authenticated,
    }

    public class XmppConnection
    {
        public event XmppConnectionStateHandler OnXmppConnectionStateChanged;
        public event ErrorHandler OnError;
        public event XmppElementHandler OnStreamError;

        public string Server { get; set; }
        public string ConnectServer { get; set; }
        public int Port { get; set; }
        public bool AutoResolveConnectServer { get; set; }
        public XmppConnectionState XmppConnectionState { get; private set; }

        protected void SetState(XmppConnectionState state)
        {
            if (XmppConnectionState == state)
                return;
            XmppConnectionState = state;
            var handler = OnXmppConnectionStateChanged;
            if (handler != null)
                handler(this, state);
        }

        /// <summary>Drops the connection at once.</summary>
        public void SocketDisconnect()
        {
            SetState(XmppConnectionState.Disconnected);
        }

        /// <summary>Ends the stream and the connection.</summary>
        public virtual void Close()
        {
            SetState(XmppConnectionState.Disconnected);
        }
    }
}
