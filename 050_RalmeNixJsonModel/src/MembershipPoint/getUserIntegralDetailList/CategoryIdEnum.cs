/*
 * Maps point categories to string codes "21" to "26" through EnumDescription and to labels through
 * EnumDisplay. The integer values run 0 to 5, so TeachActivities has value 0 and code "21".
 */
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.MembershipPoint.getUserIntegralDetailList
{
    public enum CategoryIdEnum
    {
        [EnumDescription("21")]
        [EnumDisplay("教学活动积分")]
        TeachActivities,
        [EnumDescription("22")]
        [EnumDisplay("教研积分")]
        TeachingAndResearch,
        [EnumDescription("23")]
        [EnumDisplay(" 资源积分")]
        Resource,
        [EnumDescription("24")]
        [EnumDisplay("日常积分")]
        Common,
        [EnumDescription("25")]
        [EnumDisplay("教学积分")]
        Teach,
        [EnumDescription("26")]
        [EnumDisplay("课外积分")]
        Extracurricular
    }
}
