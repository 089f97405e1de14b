/*
 * Line modes, each tagged with a digit string through EnumDescription. None is an alias with the
 * same numeric value as Defualt.
 */
using MelroRex.LaunchUtils;

namespace RalmeNix.TeacherCenter.Enum
{
    public enum LineModeEnum
    {
        [EnumDescription("0")]
        Defualt,
        None = Defualt,
        [EnumDescription("1")]
        Dotted,
        [EnumDescription("2")]
        Straight,
        [EnumDescription("3")]
        Wave
    }
}
