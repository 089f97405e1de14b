// Stand-in for the agsXMPP client: the address of an XMPP user, "user@server/resource".
namespace agsXMPP
{
    public class Jid
    {
        public Jid(string jid)
        {
            jid = jid ?? "";
            var slash = jid.IndexOf('/');
            if (slash >= 0)
            {
                Resource = jid.Substring(slash + 1);
                jid = jid.Substring(0, slash);
            }
            var at = jid.IndexOf('@');
            if (at >= 0)
            {
                User = jid.Substring(0, at);
                Server = jid.Substring(at + 1);
            }
            else
            {
                Server = jid;
            }
        }

        public Jid(string user, string server, string resource)
        {
            User = user;
            Server = server;
            Resource = resource;
        }

        public string User { get; set; }
        public string Server { get; set; }
        public string Resource { get; set; }

        /// <summary>user@server, without the resource.</summary>
        public string Bare
        {
            get { return string.IsNullOrEmpty(User) ? Server : User + "@" + Server; }
        }

        public bool BareEquals(Jid other)
        {
            return other != null && string.Equals(Bare, other.Bare, System.StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Resource) ? Bare : Bare + "/" + Resource;
        }
    }
}
