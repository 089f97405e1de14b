/*
 * Chooses whether an addin loads at discovery or only on first demand.
 */
using MelroRex.LaunchUtils;

namespace RalmeNix.Core.Interface.Addin
{
    public enum AssemblyLoadMode
    {
        [EnumDescription("0")]
        Lazy,
        [EnumDescription("1")]
        Immediately
    }
}
