/*
 * Lists ten colour values, each carrying a six-digit hex colour string in its EnumDescription
 * attribute, so code that reads that attribute can turn a member into a colour.
 */
using MelroRex.LaunchUtils;

namespace RalmeNix.TeacherCenter.Converters
{
    public enum colors
    {
        [EnumDescription("#45caf6")]
        BLUEA,
        [EnumDescription("#ff7690")]
        RED,
        [EnumDescription("#8ed24c")]
        GREEA,
        [EnumDescription("#ffa462")]
        ORANGE,
        [EnumDescription("#9e94fe")]
        VIOLET,
        [EnumDescription("#fdd14d")]
        YELLOW,
        [EnumDescription("#e67cf6")]
        PINK,
        [EnumDescription("#6aadff")]
        BLUEB,
        [EnumDescription("#beca3d")]
        GREENB,
        [EnumDescription("#4ccd9b")]
        GREENC
    }
}
