/*
 * True has value 0 but code "1", and False has value 1 but code "0", so here the integer values
 * run opposite to the codes.
 */
using MelroRex.LaunchUtils;
namespace RalmeNix.JsonModel.Public.Enum
{
    public enum BooleanEnum
    {
        [EnumDescription("1")]
        True,
        [EnumDescription("0")]
        False,
        [EnumDescription("2")]
        NotBoolean,
        [EnumDescription("3")]
        正常
    }
}
