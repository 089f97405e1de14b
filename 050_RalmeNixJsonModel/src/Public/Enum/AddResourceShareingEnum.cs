/*
 * Lists share levels with string codes. The second group of names are aliases that reuse earlier
 * values and codes. Organization, Plat, PRIVATE_DISTRICT, PUBLIC and RegionShareing all equal
 * District (value 9, code "12"), and None equals All (value 0, code "all"). Because aliases share
 * a value, turning a value back into a name may give any of them.
 */
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.Public.Enum
{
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
        [EnumDescription("all")]
        None = All,
        [EnumDescription("12")]
        Organization = District,
        [EnumDescription("1")]
        PersonalMust = Private,
        [EnumDescription("12")]
        Plat = District,
        [EnumDescription("12")]
        PRIVATE_DISTRICT = District,
        [EnumDescription("2")]
        PRIVATE_SCHOOL = School,
        [EnumDescription("12")]
        PUBLIC = District,
        [EnumDescription("12")]
        RegionShareing = District,
        [EnumDescription("1")]
        REQUEST = Private
    }
}
