// Stand-in for the agsXMPP client: the SASL mechanism names.
namespace agsXMPP.protocol.sasl
{
    public enum MechanismType
    {
        PLAIN,
    }

    public class Mechanism
    {
        public static string GetMechanismName(MechanismType mechanism)
        {
            return mechanism.ToString();
        }
    }
}
