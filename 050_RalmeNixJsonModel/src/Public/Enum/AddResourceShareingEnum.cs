using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.Public.Enum
{
    /// <summary>
    /// Mixes text codes ("all", "tw") and number codes; the code is a string, not a number.
    /// </summary>
    public enum AddResourceShareingEnum
    {
        [EnumDescription("all")]
        All,
        [EnumDescription("1")]
        Private,
        [EnumDescription("2")]
        School,
        [EnumDescription("3")]
        City,
        [EnumDescription("4")]
        Province,
        [EnumDescription("9")]
        Section,
        [EnumDescription("tw")]
        Valvira
    }
}
