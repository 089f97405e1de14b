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
        Valvira,
        [EnumDescription("10")]
        Class,
        [EnumDescription("11")]
        CountrySide,
        [EnumDescription("12")]
        District,
        [EnumDescription("13")]
        Grade_Subject,
        [EnumDescription("14")]
        None,
        [EnumDescription("15")]
        Organization,
        [EnumDescription("16")]
        PersonalMust,
        [EnumDescription("17")]
        Plat,
        [EnumDescription("18")]
        PRIVATE_DISTRICT,
        [EnumDescription("19")]
        PRIVATE_SCHOOL,
        [EnumDescription("20")]
        PUBLIC,
        [EnumDescription("21")]
        RegionShareing,
        [EnumDescription("22")]
        REQUEST
    }
}
