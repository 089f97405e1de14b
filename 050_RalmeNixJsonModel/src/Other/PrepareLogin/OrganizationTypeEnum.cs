/*
 * Lists organization kinds whose codes equal their integer values, from Valvira at 0 with "0" to
 * TeachingResearchDepartmentVirtualSchool at 10 with "10". Inserting a member anywhere but the end
 * would break that match.
 */
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.Other.PrepareLogin
{
    public enum OrganizationTypeEnum
    {
        [EnumDescription("0")]
        Valvira,
        [EnumDescription("1")]
        EducationBureau,
        [EnumDescription("2")]
        School,
        [EnumDescription("3")]
        Other,
        [EnumDescription("4")]
        City,
        [EnumDescription("5")]
        Community,
        [EnumDescription("6")]
        District,
        [EnumDescription("7")]
        OrgTypeDistrict,
        [EnumDescription("8")]
        Personal,
        [EnumDescription("9")]
        region,
        [EnumDescription("10")]
        TeachingResearchDepartmentVirtualSchool
    }
}
