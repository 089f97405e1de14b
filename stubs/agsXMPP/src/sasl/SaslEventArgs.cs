// Stand-in for the agsXMPP client: lets a handler of OnSaslStart pick the SASL mechanism.
namespace agsXMPP.sasl
{
    public delegate void SaslEventHandler(object sender, SaslEventArgs args);

    public class SaslEventArgs
    {
        public SaslEventArgs()
        {
            Auto = true;
        }

        public bool Auto { get; set; }
        public string Mechanism { get; set; }
    }
}
