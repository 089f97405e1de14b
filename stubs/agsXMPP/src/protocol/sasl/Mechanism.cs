// Stand-in for the agsXMPP client: the SASL mechanism names.
namespace agsXMPP.protocol.sasl
{
    public enum MechanismType
    {
        NONE,
        PLAIN,
        DIGEST_MD5,
        X_GOOGLE_TOKEN,
    }

    public class Mechanism
    {
        public static string GetMechanismName(MechanismType mechanism)
        {
            return mechanism == MechanismType.NONE ? null : mechanism.ToString().Replace('_', '-');
        }
    }
}
