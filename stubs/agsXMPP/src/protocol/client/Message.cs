// Stand-in for the agsXMPP client: a chat message stanza (id, to, from, body, the server's time stamp).
using System;
using agsXMPP.Xml.Dom;

namespace agsXMPP.protocol.client
{
    public delegate void MessageHandler(object sender, Message msg);

    public class Message : Element
    {
        public Message() : base("message")
        {
        }

        public Message(Jid to, string body) : this()
        {
            To = to;
            Body = body;
            Id = Guid.NewGuid().ToString("N");
        }

        public string Id
        {
            get { return GetAttribute("id"); }
            set { SetAttribute("id", value); }
        }

        public Jid To
        {
            get { var to = GetAttribute("to"); return to == null ? null : new Jid(to); }
            set { SetAttribute("to", value == null ? null : value.ToString()); }
        }

        public Jid From
        {
            get { var from = GetAttribute("from"); return from == null ? null : new Jid(from); }
            set { SetAttribute("from", value == null ? null : value.ToString()); }
        }

        public string Body
        {
            get { return GetTag("body"); }
            set { SetTag("body", value); }
        }

        /// <summary>
        /// The time the server stamped on the message, in milliseconds since 1970-01-01 UTC;
        /// null when it carries none.
        /// </summary>
        public void GetCurrentTime(out string time)
        {
            time = GetAttribute("time");
        }

        internal void StampTime(DateTime utc)
        {
            SetAttribute("time", ((long)(utc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds).ToString());
        }
    }
}
