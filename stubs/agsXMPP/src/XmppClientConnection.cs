// Stand-in for the agsXMPP client. The classroom XMPP server commands other machines and is not
// rebuilt, so this client connects nowhere: Open reports the login of a user who has an account
// name, a password and a server domain (an auth error otherwise), and Send hands a message to the
// OnMessage of each connection of this process logged in under the JID it is addressed to (oneself
// included), stamped with the time as a server would; anything else sent has no one to go to.
using System;
using System.Collections.Generic;
using System.Linq;
using agsXMPP.protocol.client;
using agsXMPP.sasl;
using agsXMPP.Xml.Dom;

namespace agsXMPP
{
    public class XmppClientConnection : XmppConnection
    {
        private static readonly List<XmppClientConnection> Opened = new List<XmppClientConnection>();

        public event ObjectHandler OnLogin;
        public event XmppElementHandler OnAuthError;
        public event SaslEventHandler OnSaslStart;
        public event MessageHandler OnMessage;
        public event IqHandler OnIq;

        public string Username { get; set; }
        public string Password { get; set; }
        public string Resource { get; set; }
        public bool AutoRoster { get; set; }
        public bool AutoAgents { get; set; }
        public bool UseSSL { get; set; }
        public bool UseStartTLS { get; set; }

        public Jid MyJID
        {
            get { return new Jid(Username, Server, Resource); }
        }

        public bool Authenticated
        {
            get { return XmppConnectionState == XmppConnectionState.Authenticated; }
        }

        public void Open()
        {
            SetState(XmppConnectionState.Connecting);
            SetState(XmppConnectionState.Connected);
            SetState(XmppConnectionState.Authenticating);
            var saslStart = OnSaslStart;
            if (saslStart != null)
                saslStart(this, new SaslEventArgs());

            if (string.IsNullOrEmpty(Username) || string.IsNullOrEmpty(Password) || string.IsNullOrEmpty(Server))
            {
                SetState(XmppConnectionState.Disconnected);
                var authError = OnAuthError;
                if (authError != null)
                    authError(this, new Element("failure") { Value = "not-authorized" });
                return;
            }
            SetState(XmppConnectionState.Authenticated);
            lock (Opened)
                if (!Opened.Contains(this))
                    Opened.Add(this);
            var login = OnLogin;
            if (login != null)
                login(this);
        }

        public void Send(Element e)
        {
            var message = e as Message;
            if (!Authenticated || message == null || message.To == null)
                return;
            message.From = MyJID;
            string time;
            message.GetCurrentTime(out time);
            if (time == null)
                message.StampTime(DateTime.UtcNow);
            List<XmppClientConnection> receivers;
            lock (Opened)
                receivers = Opened.Where(c => c.Authenticated && c.MyJID.BareEquals(message.To)
                    && (string.IsNullOrEmpty(message.To.Resource) || message.To.Resource == c.Resource)).ToList();
            foreach (var receiver in receivers)
            {
                var handler = receiver.OnMessage;
                if (handler != null)
                    handler(receiver, message);
            }
        }
    }
}
